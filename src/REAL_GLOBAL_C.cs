/*
 * Declares the serializable request and response shapes for account calls: confirming an account,
 * sending in-app purchase info and linking accounts. Each POST struct wraps one data struct in a
 * single field, and each response carries RETURN_V as its result code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///////////////////////////////////////////////////////////
/// <remarks>POST 1회 요청</remarks>
[Serializable]
struct ACCOUNT_CONFIRM_INFO_POST
{
    public ACCOUNT_CONFIRM_INFO_DATA ACCOUNT_CONFIRM_INFO;

    [Serializable]
    public struct ACCOUNT_CONFIRM_INFO_DATA
    {
        public string ACC_ID;
        public string TOKEN;
        public int DEVICE_TYPE;             // 사용자 디바이스 구분(1:Google, 2:ios)
        public int STORE_TYPE;              // 사용자 사용 스토어 구분(1:Google, 2:ios)
        public int LEAVE_TYPE;              // 탈퇴 코드 (0:평상시, 1:계약만료에 의한 탈퇴)
        public string ACC_EMAIL;
        public string LANG;
    }
}


[Serializable]
public struct ACCOUNT_CONFIRM_INFO_RESPONSE
{
    public int RETURN_V;
    /// <summary>
    /// Confirmed account data comes back as a list; its ACC_UKEY field has the same name as the one
    /// the user-info and link requests send.
    /// </summary>
    public List<ACCOUNT_CONFIRM_INFO_DATA> ACCOUNT_CONFIRM_INFO;

    [Serializable]
    public struct ACCOUNT_CONFIRM_INFO_DATA
    {
        public string ACC_ID;
        public string ACC_UKEY;
        public string ACC_CREATE_TIME;
        public string ACC_LOGIN_TIME;
        public string ACC_ENCRY_KEY;
        public string ACC_SESSION_KEY;
    }
}

[Serializable]
struct ACCOUNT_USER_INFO_POST
{
    public ACCOUNT_USER_INFO_DATA ACCOUNT_USER_INFO;

    [Serializable]
    public struct ACCOUNT_USER_INFO_DATA
    {
        public string ACC_UKEY;
        public string INAPP_BUY_NUM_INFO;
        public string INAPP_BUY_NUM_ALL_INFO;
    }
}

[Serializable]
struct ACCOUNT_LINKED_POST
{
    /// <summary>
    /// Named GET_ACCOUNT_CHANGE, not after its struct, so this name labels the data block.
    /// </summary>
    public ACCOUNT_LINKED_DATA GET_ACCOUNT_CHANGE;

    [Serializable]
    public struct ACCOUNT_LINKED_DATA
    {
        public string ACC_UKEY;
        public string ACC_ID;
        public string ACC_NEW;
        public string ACC_EMAIL;
    }
}

[Serializable]
struct ACCOUNT_LINKED_RESPONSE
{
    /// <summary>
    /// Linking returns only this result code, with no account data.
    /// </summary>
    public int RETURN_V;
}
