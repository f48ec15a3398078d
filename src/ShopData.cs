/*
 * Loads two tables: the shop table, parsed by Load into Data rows, and the ShopDB store-product
 * table, parsed by LoadDB, which keeps only Google Store entries. A Data row links to a ShopDB
 * entry when its order_id matches ORDER_ID. GetShopData uses that link, and RemoveItem follows it
 * from a product ID to the shop rows it drops. Data also turns its cash type into a MONEY_TYPE and
 * builds a display price string. The static i holds the shared instance.
 */
using System;
using System.Collections.Generic;
using _load;
using UnityEngine;

public class ShopData : TableData
{
    #region DATA
    public class Data
    {
        public int key;
        public string icon;
        public int event_ing;
        public int exprt_type;
        public int string_table_1;
        public int string_table_2;
        public int string_table_3;
        public SHOP_CATEGORY category_type;
        public SHOP_ITEM item_type;
        public int item_index;
        /// <summary>
        /// Sized by OPTION_SLOT.MAX; Load fills one type and value pair per slot from consecutive
        /// cells.
        /// </summary>
        public int[] option_type_1 = new int[(int)OPTION_SLOT.MAX];
        public double[] option_value_1 = new double[(int)OPTION_SLOT.MAX];
        public int level_min;
        public int level_max;
        public SHOP_CASH_TYPE cash_type;
        public int cash_value;
        public int buy_grow_gem;
        public string order_id;

        #region IAP
        /// <summary>
        /// Indexed by PUBLICHER_CODE; only the five codes that Load reads are filled, and other
        /// slots stay 0.
        /// </summary>
        public double[] order_price = new double[(int)PUBLICHER_CODE.MAX];
        #endregion

        /// <summary>
        /// Maps GOLD, CASH, WING and RUBY to GOLD, GEM, MEDAL and RUBY; MONEY and any other cash
        /// type give MONEY_TYPE.MAX.
        /// </summary>
        public MONEY_TYPE get_monytype()
        {
            switch (cash_type)
            {
                case SHOP_CASH_TYPE.GOLD: return MONEY_TYPE.GOLD;
                case SHOP_CASH_TYPE.CASH: return MONEY_TYPE.GEM;
                case SHOP_CASH_TYPE.WING: return MONEY_TYPE.MEDAL;
                case SHOP_CASH_TYPE.RUBY: return MONEY_TYPE.RUBY;
            }
            return MONEY_TYPE.MAX;
        }

        /// <summary>
        /// 현재 통화에 해당하는 가격으로 반환
        /// </summary>
        /// <returns></returns>
        public string getPriceString()
        {
            // Real-money items ask UnityIAPManager for the store price of order_id. Other items
            // format cash_value with the "0,0" pattern, so 1500 gives "1,500" with the current
            // culture's separator and 5 gives "05".
            if (cash_type == SHOP_CASH_TYPE.MONEY)
            {
                return MonoSingleton<UnityIAPManager>.i.getPriceOID(order_id);

            }
            else
                return cash_value.ToString("0,0");
        }
        public string get_MyCardAmountString()
        {
            // Fills GUI string 8100 with the PAY_LETTER price from order_price.
            return string.Format(StringManager.GetGUI(8100), order_price[(int)PUBLICHER_CODE.PAY_LETTER]);
        }
    }
    #endregion

    public List<Data> dataList = new List<Data>();
    public List<ShopDB> shopList = new List<ShopDB>();
    public static ShopData i = null;

    #region Constructor       
    public ShopData()
    {
        LoadFile(GResourcePath.Table_Path, "shop");
        TextAsset table = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "ShopDB", "table");
        // ShopDB is parsed only when the asset exists and has text; otherwise shopList stays empty
        // and the ShopDB lookups return null.
        if (table != null && string.IsNullOrEmpty(table.text) == false)
            LoadDB(table.text);
    }

    public static void Load()
    {
        i = new ShopData();
    }

    public static void Clear()
    {
        i = null;
    }

    #endregion

    #region Member Function

    public override void Load(string text)
    {
        int key = 0;
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;
                Data desc;

                // The first two lines are headers and are dropped.
                cScript.ReadLine(ref strLine);  //주석 제거
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // Cell layout is ten fixed fields, then a type and a value for each option
                    // slot, then the level range, cash type, cash value and buy_grow_gem. After
                    // that come an optional order_id, one skipped cell, and a publisher followed
                    // by five prices.
                    if (strLine.Length < 15) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    desc = new Data();

                    desc.key = int.Parse(strLine[index++]); key = desc.key;
                    desc.icon = strLine[index++];
                    desc.event_ing = int.Parse(strLine[index++]);
                    desc.exprt_type = int.Parse(strLine[index++]);
                    desc.string_table_1 = int.Parse(strLine[index++]);
                    desc.string_table_2 = int.Parse(strLine[index++]);
                    desc.string_table_3 = int.Parse(strLine[index++]);
                    desc.category_type = (SHOP_CATEGORY)int.Parse(strLine[index++]);
                    desc.item_type = (SHOP_ITEM)int.Parse(strLine[index++]);
                    desc.item_index = int.Parse(strLine[index++]);
                    for (int i = 0; i < (int)OPTION_SLOT.MAX; i++)
                    {
                        desc.option_type_1[i] = int.Parse(strLine[index++]);
                        desc.option_value_1[i] = double.Parse(strLine[index++]);
                    }
                    desc.level_min = int.Parse(strLine[index++]);
                    desc.level_max = int.Parse(strLine[index++]);

                    desc.cash_type = (SHOP_CASH_TYPE)int.Parse(strLine[index++]);
                    desc.cash_value = int.Parse(strLine[index++]);
                    desc.buy_grow_gem = int.Parse(strLine[index++]);

                    if (index < strLine.Length)
                        desc.order_id = strLine[index++];

                    // The cell after order_id is skipped even when order_id was absent. A row that
                    // ends before the publisher cell is kept with all prices at 0.
                    index++;
                    if (index < strLine.Length)
                    {
                        PUBLICHER_CODE publicher = (PUBLICHER_CODE)int.Parse(strLine[index++]);
                        // A row whose publisher is neither GOOGLE nor WELVARIX is left out of
                        // dataList entirely, not just its prices.
                        if (publicher != PUBLICHER_CODE.GOOGLE && publicher != PUBLICHER_CODE.WELVARIX) continue;

                        desc.order_price[(int)PUBLICHER_CODE.GOOGLE] = double.Parse(strLine[index++]);
                        desc.order_price[(int)PUBLICHER_CODE.AMAZON] = double.Parse(strLine[index++]);
                        desc.order_price[(int)PUBLICHER_CODE.KAKAO] = double.Parse(strLine[index++]);
                        desc.order_price[(int)PUBLICHER_CODE.PAY_LETTER] = double.Parse(strLine[index++]);
                        desc.order_price[(int)PUBLICHER_CODE.NAVER] = double.Parse(strLine[index++]);
                    }

                    dataList.Add(desc);
                }
            }
        }

        catch (Exception ex)
        {
            // Any failure ends the load; key names the last row whose key parsed.
            Debug.LogError(string.Format("ShopData.Load key={0} error = {1}", key, ex.Message));
        }
    }

    public Data GetData(int ID)
    {
        return dataList.Find(I => I.key == ID);
    }
    #region ORDER_ID

    public enum PURCHASE_TYPE { NORMAL = 1, DAY, MONTH }

    public class ShopDB
    {
        public int ID;
        public string ORDER_ID;
        public string PRODUCT_ID;
        public string SELL_ABLE;
        public PURCHASE_TYPE TYPE_PURCHASE;
        public int AMOUNT;
        public int BUY_NUM_LIMIT;
    }

    private void LoadDB(string text)
    {
        string temp = string.Empty;

        try
        {
            LoadStringScript cScript = new LoadStringScript(text);

            if (cScript.IsLoad())
            {
                string[] strLine = null;

                cScript.ReadLine(ref strLine);  //주석 제거

                // ID counts every row that passes the length and empty checks, including rows from
                // other stores that are then skipped. Kept IDs can therefore have gaps: rows for
                // Google, another store and Google get IDs 1 and 3.
                int index = 1;
                while (cScript.ReadLine(ref strLine))
                {
                    if (strLine.Length < 7) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int next_pos = 0;

                    ShopDB _db = new ShopDB();
                    _db.ID = index++;

                    // 스토어 구분
                    string type = strLine[next_pos++];
                    // Only GOOGLE_STORE rows are kept, and the store cell itself is not stored.
                    if (type != "GOOGLE_STORE")
                        continue;

                    _db.ORDER_ID = strLine[next_pos++];
                    // temp keeps the last ORDER_ID read, for the error log.
                    temp = _db.ORDER_ID;

                    _db.PRODUCT_ID = strLine[next_pos++];
                    // Skips the fourth cell, so SELL_ABLE is never filled here.
                    ++next_pos;

                    _db.TYPE_PURCHASE = (PURCHASE_TYPE)int.Parse(strLine[next_pos++]);
                    _db.AMOUNT = int.Parse(strLine[next_pos++]);
                    _db.BUY_NUM_LIMIT = int.Parse(strLine[next_pos++]);

                    shopList.Add(_db);
                }
            }
        }

        catch (Exception ex)
        {
            Debug.LogError(string.Format("ShopDB.LoadDB ORDER_ID({0}) error = {1}", temp, ex.Message));
        }
    }

    public ShopDB GetShopDB(int ID)
    {
        // This overload, the ORDER_ID overload and GetShopPIDDB each return the first match, or
        // null.
        return shopList.Find(I => I.ID == ID);
    }

    public ShopDB GetShopDB(string order_id)
    {
        return shopList.Find(I => I.ORDER_ID == order_id);
    }

    public ShopDB GetShopPIDDB(string produce_id)
    {
        return shopList.Find(I => I.PRODUCT_ID == produce_id);
    }

    public Data GetShopData(string order_id)
    {
        // Returns the first shop row whose order_id matches. Rows without an order_id hold null
        // and match only a null argument.
        return dataList.Find(I => I.order_id == order_id);
    }

    /// <summary>
    /// For each ShopDB entry with this product ID, removes the first shop row linked to it by
    /// ORDER_ID. shopList itself is left unchanged, and entries without a linked row are skipped.
    /// </summary>
    public void RemoveItem(string product_id)
    {
        for (int i = shopList.Count - 1; i > -1; i--)
        {
            ShopDB db = shopList[i];
            if (db.PRODUCT_ID.Equals(product_id) == false)
                continue;
            Data data = GetShopData(db.ORDER_ID);
            if (data == null)
                continue;
            dataList.Remove(data);
        }
    }

    public void RemoveItemToOrderID(string ORDER_ID)
    {
        // Removes only the first shop row with this order_id, and does nothing if there is none.
        Data data = GetShopData(ORDER_ID);
        if (data == null)
            return;
        dataList.Remove(data);
    }
    #endregion
    #endregion
}
