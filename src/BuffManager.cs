/*
 * Gathers buff values from passive hero skills, open skills, relics and directly set game buffs,
 * then applies them to hero stats for the normal game, PvP allies, PvP enemies and the tower. A
 * fixed table maps each option ID to a skill type and sub-type, and Awake inverts it so callers
 * can ask by enum and get the option ID that every cache is keyed by. The Update...BuffList
 * methods clear and rebuild their caches from the hero, relic, PvP, tower and shop lists. The
 * UpdateHeroStat... methods then read those caches through the GetBuff-style sums, so the lists
 * must be rebuilt before stats are recomputed for new values to show. The stat methods write
 * derived values into HeroStat and, where one is given, into Character_Data_Info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Unity component that holds every buff cache; all option lookups depend on Awake having filled
/// skillType first.
/// </summary>
public class BuffManager : MonoSingleton<BuffManager> {

	/// <summary>
	/// Option ID to (skill type, sub-type). IDs are sparse: 1–95, 97 and 500–521 exist, so
	/// GetSkillOption returns null for any other ID, such as 96. Options 21 and 79 share STAT
	/// sub-type 2, so only one of them is reachable through the reverse index. In this table every
	/// ID of 500 and up is a GAME_BUFF entry, which matches the 500 threshold used in
	/// SetOpenBuffList.
	/// </summary>
	Dictionary<int, SkillOptionData> dicData = new Dictionary<int, SkillOptionData>()
	{   
        { 1, new SkillOptionData(SKILL_TYPE.BUFF,13) },           //캐릭공격력 %증가(직업)  
        { 2, new SkillOptionData(SKILL_TYPE.BUFF,14) },           //캐릭방어력 %증가(직업) 
        { 3, new SkillOptionData(SKILL_TYPE.RESISTANCE,4) },      //기절 저치+%
        { 4, new SkillOptionData(SKILL_TYPE.IMMUNE,3) },          //기절 면역 확률+%
        { 5, new SkillOptionData(SKILL_TYPE.RESISTANCE,5) },      //도발 저치+%
        { 6, new SkillOptionData(SKILL_TYPE.IMMUNE,4) },          //도발 면역 확률+%
        { 7, new SkillOptionData(SKILL_TYPE.RESISTANCE,6) },      //마비 저치+%
        { 8, new SkillOptionData(SKILL_TYPE.IMMUNE,5) },          //마비 면역 확률+%
        { 9, new SkillOptionData(SKILL_TYPE.RESISTANCE,7) },      //빙결 저치+%
        { 10,new SkillOptionData(SKILL_TYPE.IMMUNE,6) },          //빙결 면역 확률+%
        { 11,new SkillOptionData(SKILL_TYPE.RESISTANCE,8) },      //저주 저치+%
        { 12,new SkillOptionData(SKILL_TYPE.IMMUNE,7) },          //저주 면역 확률+%
        { 13,new SkillOptionData(SKILL_TYPE.RESISTANCE,9) },      //밀치기 저치+%
        { 14,new SkillOptionData(SKILL_TYPE.IMMUNE,8) },          //밀치기 면역 확률+%
        { 15,new SkillOptionData(SKILL_TYPE.RESISTANCE,10) },     //격앙 저치+%
        { 16,new SkillOptionData(SKILL_TYPE.IMMUNE,9) },          //격앙 면역 확률+%
        { 17,new SkillOptionData(SKILL_TYPE.RESISTANCE,11) },     //흡수 저치+%
        { 18,new SkillOptionData(SKILL_TYPE.IMMUNE,10) },         //흡수 면역 확률+%
        { 19,new SkillOptionData(SKILL_TYPE.RESISTANCE,12) },     //속박 저치+%
        { 20,new SkillOptionData(SKILL_TYPE.IMMUNE,11) },         //속박 면역 확률+%
        { 21,new SkillOptionData(SKILL_TYPE.STAT,2) },            //캐릭방어+% 
        { 22,new SkillOptionData(SKILL_TYPE.RESISTANCE,13) },     //휘청임 저치+%
        { 23,new SkillOptionData(SKILL_TYPE.IMMUNE,12) },         //휘청임 면역 확률+%
        { 24,new SkillOptionData(SKILL_TYPE.RESISTANCE,14) },     //둔화 저치+%
        { 25,new SkillOptionData(SKILL_TYPE.IMMUNE,13) },         //둔화 면역 확률+%
        { 26,new SkillOptionData(SKILL_TYPE.RESISTANCE,15) },     //화염 저치+%
        { 27,new SkillOptionData(SKILL_TYPE.IMMUNE,14) },         //화염 면역 확률+%
        { 28,new SkillOptionData(SKILL_TYPE.RESISTANCE,16) },     //물 저치+%
        { 29,new SkillOptionData(SKILL_TYPE.IMMUNE,15) },         //물 면역 확률+%
        { 30,new SkillOptionData(SKILL_TYPE.IMMUNE,16) },         //거부효과 면역 확률+%
        { 31,new SkillOptionData(SKILL_TYPE.CHANGE,0) },          //골드와 아이템 획득량 및 경험치 획득법 변화
        { 32,new SkillOptionData(SKILL_TYPE.CHANGE,1) },          //골드와 경험치 획득량 증가법(직업)=> 휴먼
        { 33,new SkillOptionData(SKILL_TYPE.CHANGE,2) },          //골드와 경험치 획득량 증가법(직업)=> 악마
        { 34,new SkillOptionData(SKILL_TYPE.CHANGE,3) },          //골드와 경험치 획득량 증가법(직업)=> 언데드
        { 35,new SkillOptionData(SKILL_TYPE.BUFF,5) },            //몬스터 출현 수 증가
        { 36,new SkillOptionData(SKILL_TYPE.NERF,5) },            //몬스터 출현 수 감소
        { 37,new SkillOptionData(SKILL_TYPE.BUFF,1) },            //캐릭공격력+%
        { 38,new SkillOptionData(SKILL_TYPE.NERF,1) },            //캐릭공격력-%
        { 39,new SkillOptionData(SKILL_TYPE.BUFF,4) },            //캐릭체력+%
        { 40,new SkillOptionData(SKILL_TYPE.NERF,4) },            //캐릭체력-%
        { 41,new SkillOptionData(SKILL_TYPE.BUFF,10) },           //쿨감+%
        { 42,new SkillOptionData(SKILL_TYPE.BUFF,9) },            //공격속도+%
        { 43,new SkillOptionData(SKILL_TYPE.BUFF,7) },            //회피+%
        { 44,new SkillOptionData(SKILL_TYPE.BUFF,8) },            //기습 확률+%(발동시 이번 공격 회피무시)
        { 45,new SkillOptionData(SKILL_TYPE.BUFF,6) },            //관철+
        { 46,new SkillOptionData(SKILL_TYPE.NERF,6) },            //관철-
        { 47,new SkillOptionData(SKILL_TYPE.BUFF,15) },           //근거리공격(발동시 원거리 공격도 근거리 공격처리)
        { 48,new SkillOptionData(SKILL_TYPE.BUFF,16) },           //죽을 위기면 부활
        { 49,new SkillOptionData(SKILL_TYPE.BUFF,17) },           //최대 레벨(평화, 보스, 최종 보스 포함)
        { 50,new SkillOptionData(SKILL_TYPE.ACTIVE,1) },          //전멸 일보 직전(평화의 전장, 보스 전장, 최종 보스)
        { 51,new SkillOptionData(SKILL_TYPE.GAME_BUFF,0) },       //캐릭 이동 속도 변경(평화, 보스, 최종 보스 포함)
        { 52,new SkillOptionData(SKILL_TYPE.GAME_BUFF,1) },       //평화의 전장에서 보스전장 재도전 시간 단축
        { 53,new SkillOptionData(SKILL_TYPE.GAME_BUFF,2) },       //보스 전장에서 시간 연장	
        { 54,new SkillOptionData(SKILL_TYPE.GAME_BUFF,3) },       //보스 전장에서 활성화 버튼 증가 	
        { 55,new SkillOptionData(SKILL_TYPE.GAME_BUFF,4) },       //최종보스에서 위치 별 활성화 버튼 증가	
        { 56,new SkillOptionData(SKILL_TYPE.GAME_BUFF,5) },       //보스 전장 비활성화 버튼 조건 회복	
        { 57,new SkillOptionData(SKILL_TYPE.GAME_BUFF,6) },       //몬스터스킬 몬스터 체력비례 피해, 상태이상 무시
        
        { 58,new SkillOptionData(SKILL_TYPE.IMMUNE,17) },         //거부효과 스킬 적용율 100%미만일때 면역 확률(원거리)+%
        { 59,new SkillOptionData(SKILL_TYPE.GAME_BUFF,7) },       //면역일때 거부 스킬 효과 적용시키기
        { 60,new SkillOptionData(SKILL_TYPE.BUFF,12) },           //캐릭공격력 %증가 퀘스트 조건(레이드에서 조건 달성 안함)  
        { 61,new SkillOptionData(SKILL_TYPE.RESISTANCE,1) },      //중독, 감염 저치+%
		{ 62,new SkillOptionData(SKILL_TYPE.DAMAGE,1)},			  //평타 , 퀘스트 조건(레이드에서 조건 달성 안함) 
        { 63,new SkillOptionData(SKILL_TYPE.ACTIVE,2) },         //캐릭 기절, 도발, 마비, 빙결, 저주, 밀치기, 격앙, 흡수, 속박, 휘청임, 둔화, 화염, 물 효과 무시(평화, 보스, 최종 보스 포함)
        { 64,new SkillOptionData(SKILL_TYPE.ACTIVE,3) },         //(발동시 현재 공격할 대상) 기절 효과
        { 65,new SkillOptionData(SKILL_TYPE.ACTIVE,4) },         //(발동시 현재 공격할 대상) 도발 효과
        { 66,new SkillOptionData(SKILL_TYPE.ACTIVE,5) },         //(발동시 현재 공격할 대상) 마비 효과
        { 67,new SkillOptionData(SKILL_TYPE.ACTIVE,6) },         //(발동시 현재 공격할 대상) 빙결 효과
        { 68,new SkillOptionData(SKILL_TYPE.ACTIVE,7) },         //(발동시 현재 공격할 대상) 저주 효과
        { 69,new SkillOptionData(SKILL_TYPE.ACTIVE,8) },         //(발동시 현재 공격할 대상) 밀치기 효과
        { 70,new SkillOptionData(SKILL_TYPE.ACTIVE,9) },         //(발동시 현재 공격할 대상) 격앙 효과
        { 71,new SkillOptionData(SKILL_TYPE.ACTIVE,10) },        //(발동시 현재 공격할 대상) 흡수 효과
        { 72,new SkillOptionData(SKILL_TYPE.ACTIVE,11) },        //(발동시 현재 공격할 대상) 속박 효과
        { 73,new SkillOptionData(SKILL_TYPE.ACTIVE,12) },        //(발동시 현재 공격할 대상) 휘청임 효과
        { 74,new SkillOptionData(SKILL_TYPE.ACTIVE,13) },        //(발동시 현재 공격할 대상) 둔화 효과
        { 75,new SkillOptionData(SKILL_TYPE.ACTIVE,14) },        //(발동시 현재 공격할 대상) 화염 효과
        { 76,new SkillOptionData(SKILL_TYPE.ACTIVE,15) },        //(발동시 현재 공격할 대상) 물 효과
        { 77,new SkillOptionData(SKILL_TYPE.ACTIVE,16) },        //공격력 n% 증가(30초 지속, 쿨타임 30초)
        { 78,new SkillOptionData(SKILL_TYPE.STAT,1) },           //캐릭공격력+%
        { 79,new SkillOptionData(SKILL_TYPE.STAT,2) },           //캐릭방어력+%
        { 80,new SkillOptionData(SKILL_TYPE.ACTIVE,17) },        //(발동시 현재 공격할 대상) 중독 효과
        { 81,new SkillOptionData(SKILL_TYPE.ACTIVE,18) },        //(발동시 현재 공격할 대상) 감염 효과
        { 82,new SkillOptionData(SKILL_TYPE.ACTIVE,19) },        //50%확률로 힘을 0.15%동안 저장, MAX 66.6%
        { 83,new SkillOptionData(SKILL_TYPE.ACTIVE,20) },        //50%확률로 마력을 0.15%동안 저장, MAX 66.6%
        { 84,new SkillOptionData(SKILL_TYPE.ACTIVE,21) },        //50%확률로 민첩을 0.15%동안 저장, MAX 66.6%
        { 85,new SkillOptionData(SKILL_TYPE.ACTIVE,22) },        //50%확률로 체력을 0.15%동안 저장, MAX 66.6%

        { 86,new SkillOptionData(SKILL_TYPE.GAME_BUFF,8) },      //몬스터 스킬 지속시간 변경
        { 87,new SkillOptionData(SKILL_TYPE.GAME_BUFF,9) },      //몬스터 스킬 변경
        { 88,new SkillOptionData(SKILL_TYPE.GAME_BUFF,10) },     //몬스터 전투력 증가(평화)
        { 89,new SkillOptionData(SKILL_TYPE.SHIELD,1) },         //종족별 보유한 히어로 n명당 히어로에게 능력치 %(life_hp_per) 보호막 부여, 최대 n% 부여
        { 90,new SkillOptionData(SKILL_TYPE.SHIELD,2) },         //종족별 히어로 방어 n% 증가(히어로 직업이 해당 종족인 경우), 최대 n%
        { 91,new SkillOptionData(SKILL_TYPE.SHIELD,3) },         //종족별 몬스터 방어 n% 감소(전투력난이도=0 에만 적용)
        { 92,new SkillOptionData(SKILL_TYPE.SHIELD,4) },         //히어로 승급 n단계당 능력치 n% 감소(life_band_per, damage_nerf_per)
        { 93,new SkillOptionData(SKILL_TYPE.SHIELD,5) },         //시련 층수 n단계당 n%, 몬스터가 공격해서 보호막에 미치는 데미지 감소(shield_def_per, 실드가 없으면 적용안됨)
        { 94,new SkillOptionData(SKILL_TYPE.GAME_BUFF,11) },     //몬스터 부활속도 증가
        { 95,new SkillOptionData(SKILL_TYPE.ACTIVE,23) },        //(몬스터 공격력 n% 만큼 체력회복) 본인이 티어(monster_grade) n이면 피격데미지 n% 증감, 도발 n% 증감

        { 97,new SkillOptionData(SKILL_TYPE.BUFF,18 ) },         //라이트 쉴드(받는 회복력 n% 증감, 체력비례 공격력(n증가, n감소)), 다크 쉴드(회피 관련 n% 증감)
    
        { 500,new SkillOptionData(SKILL_TYPE.GAME_BUFF,12) },    //몬스터 스킬 몬스터 다중 적 대상 __(기사 돌진)
        { 501,new SkillOptionData(SKILL_TYPE.GAME_BUFF,13) },    //몬스터 스킬 몬스터 전방 방패 추가__(신관 - 3개)
        { 502,new SkillOptionData(SKILL_TYPE.GAME_BUFF,14) },    //몬스터 스킬 몬스터 전방 장판 보스전장에서 직업 속박, 평정심 상실(악마_기본)
        { 503,new SkillOptionData(SKILL_TYPE.GAME_BUFF,15) },    //몬스터 스킬 몬스터 범위공격 보스전장에서 직업 저주, 회피 저하,__(드루이드 - 전방 위치 지정) (악마_짧은거리)
        { 504,new SkillOptionData(SKILL_TYPE.GAME_BUFF,16) },    //몬스터 스킬 몬스터 발동시 장판 보스전장에서 직업 빙결, 행동 불가(악마_먼거리)
        { 505,new SkillOptionData(SKILL_TYPE.GAME_BUFF,17) },    //몬스터 스킬 몬스터 대각선 범위 힐러특정, 노력 저하,(부활력 감소)(악마_지속 )
        { 506,new SkillOptionData(SKILL_TYPE.GAME_BUFF,18) },    //몬스터 스킬 가끔 몬스터 본인 이펙트출력,부활력 증가(언데드 기본)
        { 507,new SkillOptionData(SKILL_TYPE.GAME_BUFF,19) },    //몬스터 스킬 몬스터 대각선 범위 ,방어력 약화(언데드 지속)
        { 508,new SkillOptionData(SKILL_TYPE.GAME_BUFF,20) },    //몬스터 스킬 몬스터 발동시 몬스터 본인 이펙트 출력  근처 광역몬스터 공격력 증가(언데드 광역)
        { 509,new SkillOptionData(SKILL_TYPE.GAME_BUFF,21) },    //몬스터 스킬 몬스터 발동시 장판 보스정 선택 진영 독감염(퓨리 지속)
        { 510,new SkillOptionData(SKILL_TYPE.GAME_BUFF,22) },    //몬스터 스킬 몬스터 지속(10초)__보이지 않는 벽 생성
        { 511,new SkillOptionData(SKILL_TYPE.GAME_BUFF,23) },    //몬스터 스킬 광역악마종족 능력치 버프(악마>인간>퓨리 )
        { 512,new SkillOptionData(SKILL_TYPE.GAME_BUFF,24) },    //몬스터 스킬 에픽 몬스터 뒷쪽 3.5_범위(종족별 몇초기모아) 3.5초 지속
        { 513,new SkillOptionData(SKILL_TYPE.GAME_BUFF,25) },    //몬스터 스킬 에픽 몬스터 3.5범위의 대상 __ 3.5초 보류되었다가 데미지
        { 514,new SkillOptionData(SKILL_TYPE.GAME_BUFF,26) },    //몬스터 스킬 쌍둥이 몬스터 죽어서 되살아 난다.__(쌍둥이 부활) 단 1회
        { 515,new SkillOptionData(SKILL_TYPE.GAME_BUFF,27) },    //몬스터 스킬 보스전 몬스터의 평타시 분노 스킬 사용 가능 콜로세움 반짝쳐서 표시(광욕사)
        { 516,new SkillOptionData(SKILL_TYPE.GAME_BUFF,28) },    //몬스터 스킬 몬스터 매우 큰 2배_스킬 장판 3.5초 이후 데미지(광역 : 언데드 코우키 스킬)
        { 517,new SkillOptionData(SKILL_TYPE.GAME_BUFF,29) },    //몬스터 스킬 몬스터 매우...1.5배 스킬 장판 1.5초 이후 데미지(광역 : 언데드 타락한 십자가)
        { 518,new SkillOptionData(SKILL_TYPE.GAME_BUFF,30) },    //몬스터 스킬 2배 장판으로 감싸고 관짝 장판표시 > 한방
        { 519,new SkillOptionData(SKILL_TYPE.GAME_BUFF,31) },    //몬스터 스킬 이동경로 장판_ 장판_ 폭발___(환영: 악마)
        { 520,new SkillOptionData(SKILL_TYPE.GAME_BUFF,32) },    //몬스터 스킬 소환(와이버스:몬스터 생성 부활력)
        { 521,new SkillOptionData(SKILL_TYPE.GAME_BUFF,33) },    //몬스터 스킬 광역 실드로_버프_();(메델:그림자 자원)
	};

	/// <summary>
	/// Reverse index with one dictionary per SKILL_TYPE value, mapping sub-type to option ID. Its
	/// length of 14 means every SKILL_TYPE cast to int must be below 14, or Awake and
	/// GetSkillToOption index out of range. Every slot is null until Awake runs.
	/// </summary>
	Dictionary<int,int> [] skillType = new Dictionary<int, int>[14];


	/// <summary>
	/// Game buffs set directly through SetGameOption or SetGameBuff, keyed by enum rather than by
	/// option ID. A second set replaces the value instead of adding to it, and none of the Update
	/// methods here clears this store.
	/// </summary>
	Dictionary<SKILL_GAME_BUFF_TYPE,double> gameSkillDic = new Dictionary<SKILL_GAME_BUFF_TYPE, double>();
	/// <summary>
	/// Open-skill totals that apply to one hero only, keyed by that hero's ukey; filled when an
	/// open skill names tribe 0 and range NONE.
	/// </summary>
	Dictionary<string,OpenSkill_Stat> openMyDic = new Dictionary<string, OpenSkill_Stat>();
	/// <summary>
	/// Open-skill totals per target tribe. The TARGET_TRIBE.NONE bucket also receives every option
	/// of 500 or more and every tribe-ALL option below 500.
	/// </summary>
	Dictionary<TARGET_TRIBE,OpenSkill_Stat> openTribeDic = new Dictionary<TARGET_TRIBE, OpenSkill_Stat>();
	/// <summary>
	/// Open-skill totals per attack range; SetOpenBuffList fills only the MELEE and RANGE buckets.
	/// </summary>
	Dictionary<ATTACK_RANGE_TYPE,OpenSkill_Stat> openRangeDic = new Dictionary<ATTACK_RANGE_TYPE, OpenSkill_Stat>();

	/// <summary>
	/// Passive skill totals for the selected PvP league's own team, rebuilt by
	/// UpdatePvpAllySkillBuffList and read through GetBuffPvP and GetResistancePvP.
	/// </summary>
	HeroSkillInfo heroPvpSkill = new HeroSkillInfo(); 
    /// <summary>
    /// Passive skill totals for the PvP enemy list, rebuilt by UpdatePvpEnemySkillBuffList and read
    /// only by the enemy stat path.
    /// </summary>
    HeroSkillInfo heroPvpEnemySkill = new HeroSkillInfo();

    /// <summary>
    /// Relic totals per target tribe. TARGET_TRIBE.NONE holds relic options with no tribe and every
    /// GAME_BUFF option, whatever tribe bits it carries.
    /// </summary>
    Dictionary<TARGET_TRIBE, SkillOption_Stat> relicsTribeDic = new Dictionary<TARGET_TRIBE, SkillOption_Stat>();
    /// <summary>
    /// Relic totals per attack range. GetValueRelics reads them, and the range overload of
    /// AddRelics fills them.
    /// </summary>
    Dictionary<ATTACK_RANGE_TYPE, SkillOption_Stat> relicsRangeDic = new Dictionary<ATTACK_RANGE_TYPE, SkillOption_Stat>();

    /// <summary>
    /// Passive hero-skill and premium-shop totals for the normal game, rebuilt by
    /// UpdateSkillBuffList.
    /// </summary>
    HeroSkillInfo heroSkill = new HeroSkillInfo();
    /// <summary>
    /// Passive skill totals for the tower team, rebuilt by UpdateTowerAllySkillBuffList and read
    /// only by the tower stat path.
    /// </summary>
    HeroSkillInfo heroTowerSkill = new HeroSkillInfo();

    /// <summary>
    /// Returns the table entry for an option ID, or null when the ID is not listed, so callers must
    /// check before reading its fields.
    /// </summary>
    public SkillOptionData GetSkillOption(int ID) {
		return dicData.ContainsKey(ID) ? dicData[ID] : null;
	}
	/// <summary>
	/// Builds the reverse index. It must run before any GetSkillToOption call, and therefore before
	/// any buff getter or stat update in this class.
	/// </summary>
	void Awake() {
		// Every slot is allocated first so that each SKILL_TYPE, even one with no table entries,
		// has an empty dictionary. Lookups for such a type then return 0 instead of failing.
		for(int i=0;i<skillType.Length;i++) {
			skillType[i] = new Dictionary<int, int>();
		}

		// Each table entry is filed under its type and sub-type, pointing back to its option ID.
		foreach(KeyValuePair<int,SkillOptionData> e in dicData ) {
			// The entry's type picks the dictionary, so a SKILL_TYPE value of 14 or more would
			// index past the array.
			Dictionary<int,int> dic = this.skillType[(int)e.Value.skill_type];
			// When two option IDs share a type and sub-type, the first one enumerated wins and
			// later ones are skipped rather than throwing on a duplicate key. With options 21 and
			// 79 (both STAT 2), only one becomes reachable by enum.
			if(dic.ContainsKey(e.Value.sub_type)) continue;
			dic.Add(e.Value.sub_type,e.Key);
		}
	}

	/// <summary>
	/// No setup happens here; the reverse index is built in Awake, which Unity runs earlier.
	/// </summary>
	void Start() {
		
	}




    #region 영웅 스킬
    /// <summary>
    /// 전체 버프 업데이트
    /// </summary>
    public void UpdateBuffList()
    {
        // Hero skills and open skills are rebuilt first, then relics. Each source is cleared and
        // refilled on its own, so this order does not change any total.
        UpdateHeroBuffList();
        UpdateRelicsBuffList();

        // Quest stats are refreshed after every cache is rebuilt, so they see the new totals.
        // UpdateHeroBuffList also refreshes them, so a full update calls UpdateStat twice.
        MonoSingleton<QuestManager>.i.UpdateStat();
    }

    /// <summary>
    /// 히어로 스킬 업데이트
    /// </summary>
    public void UpdateHeroBuffList() 
    {
        // Passive hero skills are rebuilt before open skills. Both walk HeroManager.heroList, so
        // hero levels and skill IDs must already be current.
        UpdateSkillBuffList();
        UpdateOpenBuffList();

        // Refreshes quest stats against the new hero and open-skill totals; relic totals stay as
        // they were.
        MonoSingleton<QuestManager>.i.UpdateStat();
    }

    #region 게임 버프
    /// <summary>
    /// 게임 버프 스킬 가져오기(영웅, 오픈, 랠릭스 통합 가져오기)
    /// </summary>
    public double GetGameBuffValue(SKILL_GAME_BUFF_TYPE type,CHARACTER_TRIBE tribe = CHARACTER_TRIBE.NONE,ATTACK_RANGE_TYPE range = ATTACK_RANGE_TYPE.NONE) {
        // Maps the enum to its option ID through the GAME_BUFF reverse index. An unmapped type
        // yields 0, and the open-skill and relic accumulators read 0 for any option they hold no
        // value for.
        int skill_option = GetSkillToOption(SKILL_TYPE.GAME_BUFF,(int)type);
        // Sums four sources: passive hero skills, open skills for the given tribe and range,
        // relics in the tribe-NONE bucket, and the value stored by SetGameBuff. Example: hero 5 +
        // open 3 + relics 2 + set 10 gives 20.
        double value = GetGameBuffSkillValue(skill_option,tribe,range) 
            + GetGameBuffRelicsValue(skill_option)
            + GetGameBuff(type);
        // The sum is narrowed to float before it is returned as double, so every result carries
        // float precision.
        return (float)value;
    }

    /// <summary>
    /// 게임 버프 스킬 가져오기(영웅 ,오픈)
    /// </summary>
    public double GetGameBuffSkillValue(SKILL_GAME_BUFF_TYPE type,CHARACTER_TRIBE tribe = CHARACTER_TRIBE.NONE,ATTACK_RANGE_TYPE range = ATTACK_RANGE_TYPE.NONE) {
        // Uses the same enum-to-option mapping as GetGameBuffValue but sums only hero and open
        // skills, leaving out relics and directly set values.
        int skill_option = GetSkillToOption(SKILL_TYPE.GAME_BUFF,(int)type);
        double value = GetGameBuffSkillValue(skill_option,tribe,range);
        return (float)value;
    }

    /// <summary>
    /// Hero skills are read with TARGET_TRIBE.NONE. Open skills are read for the given
    /// CHARACTER_TRIBE cast to TARGET_TRIBE, which needs the two enums to share numeric values,
    /// plus the bucket for the given range.
    /// </summary>
    double GetGameBuffSkillValue(int option,CHARACTER_TRIBE tribe,ATTACK_RANGE_TYPE range = ATTACK_RANGE_TYPE.NONE) {
        double value = this.heroSkill.GetSkill(TARGET_TRIBE.NONE, option) 
            + GetOpen((TARGET_TRIBE)tribe,range,option);
        return (float)value;
    }

    /// <summary>
    /// 게임 버프 스킬 가져오기(유물)
    /// </summary>
    public double GetGameBuffRelicsValue(SKILL_GAME_BUFF_TYPE type) {
        // Public entry for the relic part of a game buff alone, keyed by enum.
        int skill_option = GetSkillToOption(SKILL_TYPE.GAME_BUFF,(int)type);
        return GetGameBuffRelicsValue(skill_option);
    }    
    double GetGameBuffRelicsValue(int option) {
        // SetRelicsOption files every GAME_BUFF relic option under TARGET_TRIBE.NONE, so only that
        // bucket is read.
        double value = GetRelics(TARGET_TRIBE.NONE, option);
        return (float)value;
    }
    #endregion

    #region 보상 형태 버프 스킬
    /// <summary>
    /// 스텟 보정(영웅, 유물, 오픈)
    /// </summary>
    public float GetBuff(SKILL_BUFF_TYPE type,HeroStat stat) {
		// Full stat buff for one BUFF sub-type: hero and open skills through GetBuffHero, plus
		// relics for the hero's range and tribe.
		int skill_option = GetSkillToOption(SKILL_TYPE.BUFF,(int)type);
        double value = GetBuffHero(type, stat) + GetValueRelics(skill_option, stat);
		return (float)value;
	}


    /// <summary>
    /// Hero part of a stat buff: passive skills as read for this hero's stat, plus open skills for
    /// its tribe, its range and its own ukey.
    /// </summary>
    public float GetBuffHero(SKILL_BUFF_TYPE type, HeroStat stat)
    {
        int skill_option = GetSkillToOption(SKILL_TYPE.BUFF, (int)type);
        double value = heroSkill.GetValueSkill(skill_option, stat) + GetValueOpen(skill_option, stat);

        return (float)value;
    }

    /// <summary>
    /// Relic part of a stat buff alone, summed over the hero's range bucket and tribe bucket.
    /// </summary>
    public float GetBuffRelics(SKILL_BUFF_TYPE type, HeroStat stat)
    {
        int skill_option = GetSkillToOption(SKILL_TYPE.BUFF, (int)type);
        double value = GetValueRelics(skill_option, stat);

        return (float)value;
    }

    /// <summary>
    /// Resistance bonus from passive hero skills and relics. Unlike GetBuff, it does not include
    /// open skills.
    /// </summary>
    public float GetResistance(SKILL_RESISTANCE_TYPE type,HeroStat stat) {
		int skill_option = GetSkillToOption(SKILL_TYPE.RESISTANCE,(int)type);
        double value = heroSkill.GetValueSkill(skill_option, stat) + GetValueRelics(skill_option, stat);
        return (float)value;
	}
    #endregion
    #endregion

    #region 적용 버프 업데이트
    /// <summary>
    /// 영웅 스텟 적용 대상
    /// </summary>
    public void UpdateHeroStat(HeroStat stat) {
        // Normal-mode stat pass without a Character_Data_Info. The HeroData row for stat.ID is
        // read without a null check, so it must exist.
        HeroData.Data data = HeroData.i.GetData(stat.ID);
        // Identity fields are copied first because the later GetBuff calls read stat.tribe and
        // stat.attack_range_type; they must be set before any buff lookup.
        stat.BASE_ID = data.hero_base;

        stat.tribe = data.TRIBE;
        stat.damage_type = data.hero_attack_type;
        stat.attack_range_type = data.attack_range_type;
        stat.SKILL_ID = data.SKILL_ID;
        stat.STAR = data.STAR;
        stat.MAX_LEVEL = data.hero_max_level;

        // Base values are copied into locals so the tribe bonus can raise them without writing
        // back to the data row.
        double base_atk = data.base_atk;
        double base_def = data.base_def;
        double base_magic_def = data.base_magic_def;
        double base_hp = data.base_hp;
        double base_cri_probability = data.base_cri_probability;
        double base_cri_atk = data.base_cri_atk;

        // 종족 버프
	    if(data.TRIBE == MonoSingleton<UserDataManager>.i.tribe) {
            // The reborn bonus applies only to heroes whose tribe matches the player's chosen
            // tribe. Percents are scaled by 0.01. Example: hero_attack_buff 10 with a DAMAGE
            // hero_buff of 5 gives attack_per 0.15, so base_atk 1000 becomes 1150.
            double attack_per = MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff * 0.01f;
            // buff_type picks which base values hero_buff raises; a type not listed adds nothing
            // beyond the attack part.
            switch (MonoSingleton<SystemManager>.i.rebornLevelStat.buff_type)
            {
                case REBORN_HERO_BUFF.DAMAGE:
                    attack_per += MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f;
                    break;
                case REBORN_HERO_BUFF.DEFED:
                    // DEFED raises physical and magic defense by the same percent. Example:
                    // hero_buff 20 turns base_def 50 into 60.
                    base_def += base_def * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    base_magic_def += base_magic_def * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
                case REBORN_HERO_BUFF.CRITICAL:
                    // CRITICAL scales both crit chance and crit damage by the percent rather than
                    // adding points to them.
                    base_cri_probability += base_cri_probability * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    base_cri_atk += base_cri_atk * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
                case REBORN_HERO_BUFF.HP:
                    base_hp += base_hp * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
            }

            // Attack is raised last so the DAMAGE case is included. Every matching hero gets at
            // least hero_attack_buff, whatever buff_type is.
            base_atk += base_atk * attack_per;
		}

        double value = 0;

        // Level buffs add extra growth steps to LEVEL - 1. Example: a DAMAGE_LEVEL buff of 2 makes
        // a level-5 hero's attack grow as if at level 7.
        double damage_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.DAMAGE_LEVEL, stat);
        double defed_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.DEFED_LEVEL, stat);
        double hp_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.HP_LEVEL, stat);

        // 레벨당 증가 데미지
	    stat.damage = base_atk * GMath.Pow(1 + data.up_atk,damage_level);
        // Growth compounds per step. Example: base 100 with up_def 0.1 at defed_level 2 gives 100
        // × 1.1² = 121, and magic defense uses the same rate and exponent.
        stat.def_physical = base_def * GMath.Pow(1 + data.up_def, defed_level);
        stat.def_magic = base_magic_def * GMath.Pow(1 + data.up_def, defed_level);
        stat.hp = base_hp * GMath.Pow(1 + data.up_hp, hp_level);

        // Wing levels compound a second growth on top of level growth. Example: up_tempered_atk
        // 0.05 at WING_LEVEL 2 multiplies damage by 1.05² = 1.1025.
        stat.damage *= GMath.Pow(1 + data.up_tempered_atk, (double)stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + data.up_tempered_def, (double)stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + data.up_tempered_def, (double)stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + data.up_tempered_hp, (double)stat.WING_LEVEL);

        // 선택 버프
        double attack_buff = 1;
        // Percent buffs start at 1, so a total of 0 leaves the stat unchanged.
        double defed_buff = 1;
        double magic_def_buff = 1;
        double hp_buff = 1;

	    value = GetBuff(SKILL_BUFF_TYPE.DAMAGE, stat);
        attack_buff += value * 0.01f;
	    // DEFED counts for both defenses, while DEFED_PHYSICS and DEFED_MAGIC each count for one.
	    // Example: DEFED 10 and DEFED_PHYSICS 5 give ×1.15 physical and ×1.10 magic when
	    // DEFED_MAGIC is 0.
	    value = (GetBuff(SKILL_BUFF_TYPE.DEFED, stat) + GetBuff(SKILL_BUFF_TYPE.DEFED_PHYSICS, stat));
        defed_buff += value * 0.01f;
        value = (GetBuff(SKILL_BUFF_TYPE.DEFED, stat) + GetBuff(SKILL_BUFF_TYPE.DEFED_MAGIC, stat));
        magic_def_buff += value * 0.01f;
        value = GetBuff(SKILL_BUFF_TYPE.HP, stat);
        hp_buff += value * 0.01f;
        
        stat.damage *= attack_buff;
	    stat.def_physical *= defed_buff;
        stat.def_magic *= magic_def_buff;
        stat.hp *= hp_buff;

        // Crit chance and crit damage take their buffs as added points, not as a percent of the
        // base.
        stat.critical_per = (float)(base_cri_probability + GetBuff(SKILL_BUFF_TYPE.CRITICAL, stat));
        stat.critical_damage = (float)(base_cri_atk + GetBuff(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
        // Speed and range buffs are percents of the data row's base value. Example: ATTACK_SPEED
        // 25 makes base_atk_spd 2 into 2.5.
        stat.attack_speed = data.base_atk_spd * (1 + GetBuff(SKILL_BUFF_TYPE.ATTACK_SPEED, stat) * 0.01f);
        stat.move_speed = data.base_move_speed * (1 + GetBuff(SKILL_BUFF_TYPE.MOVE_SPEED, stat) * 0.01f);
        stat.attack_range = data.base_atk_range * (1 + GetBuff(SKILL_BUFF_TYPE.ATTACK_RANGE, stat) * 0.01f);
        // Revival time shrinks hyperbolically: a buff of 25 gives 100/125 = 0.8 of the base, and a
        // buff of 100 halves it. The divisor stays positive only while the buff is above -100.
        stat.revival_time = data.base_revival_time * (100f / (100f + GetBuff(SKILL_BUFF_TYPE.REVIVAL_TIME, stat)));
    }

    /// <summary>
    /// 히어로 적용 대상
    /// </summary>
    public void UpdateHeroStat(Character_Data_Info data, HeroStat stat) {
        // Full normal-mode pass. It repeats the stat math of the single-argument overload on stat,
        // then copies the results, resistances and avoidance into data for battle.
        HeroData.Data heroData = HeroData.i.GetData(stat.ID);
        stat.BASE_ID = heroData.hero_base;

        stat.tribe = heroData.TRIBE;
        stat.damage_type = heroData.hero_attack_type;
        stat.attack_range_type = heroData.attack_range_type;
        stat.SKILL_ID = heroData.SKILL_ID;
        stat.STAR = heroData.STAR;
        stat.MAX_LEVEL = heroData.hero_max_level;

        double base_atk = heroData.base_atk;
        double base_def = heroData.base_def;
        double base_magic_def = heroData.base_magic_def;
        double base_hp = heroData.base_hp;
        double base_cri_probability = heroData.base_cri_probability;
        double base_cri_atk = heroData.base_cri_atk;
        
        // 종족 버프
	    if(heroData.TRIBE == MonoSingleton<UserDataManager>.i.tribe) {
            // The same reborn bonus as the other overload, applied only when the hero's tribe
            // matches the player's chosen tribe.
            double attack_per = MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff * 0.01f;
            switch (MonoSingleton<SystemManager>.i.rebornLevelStat.buff_type)
            {
                case REBORN_HERO_BUFF.DAMAGE:
                    attack_per += MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f;
                    break;
                case REBORN_HERO_BUFF.DEFED:
                    base_def += base_def * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    base_magic_def += base_magic_def * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
                case REBORN_HERO_BUFF.CRITICAL:
                    base_cri_probability += base_cri_probability * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    base_cri_atk += base_cri_atk * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
                case REBORN_HERO_BUFF.HP:
                    base_hp += base_hp * (MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
                    break;
            }

            base_atk += base_atk * attack_per;
		}

        double value = 0;

        // The buffs add extra growth steps to LEVEL - 1, exactly as in the single-argument
        // overload.
        double damage_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.DAMAGE_LEVEL, stat);
        double defed_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.DEFED_LEVEL, stat);
        double hp_level = stat.LEVEL - 1 + GetBuff(SKILL_BUFF_TYPE.HP_LEVEL, stat);

        // 레벨당 증가 데미지
        stat.damage = base_atk * GMath.Pow(1 + heroData.up_atk, damage_level);
        // Defense and HP compound per level step at their own growth rates; both defenses share
        // up_def and defed_level.
        stat.def_physical = base_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.def_magic = base_magic_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.hp = base_hp * GMath.Pow(1 + heroData.up_hp, hp_level);

        // Wing growth multiplies the level-grown values, so the two growths compound.
        stat.damage *= GMath.Pow(1 + heroData.up_tempered_atk, (double)stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + heroData.up_tempered_hp, (double)stat.WING_LEVEL);

        // 선택 버프
        double attack_buff = 1;
        // Multipliers start at 1 and gain 0.01 per buff point.
        double defed_buff = 1;
        double magic_def_buff = 1;
        double hp_buff = 1;

	    value = GetBuff(SKILL_BUFF_TYPE.DAMAGE, stat);
        attack_buff += value * 0.01f;
	    // Physical defense sums DEFED and DEFED_PHYSICS, and magic defense sums DEFED and
	    // DEFED_MAGIC, so DEFED counts toward both.
	    value = (GetBuff(SKILL_BUFF_TYPE.DEFED, stat) + GetBuff(SKILL_BUFF_TYPE.DEFED_PHYSICS, stat));
        defed_buff += value * 0.01f;
	    value = (GetBuff(SKILL_BUFF_TYPE.DEFED, stat) + GetBuff(SKILL_BUFF_TYPE.DEFED_MAGIC, stat));
        magic_def_buff += value * 0.01f;
	    value = GetBuff(SKILL_BUFF_TYPE.HP, stat);
        hp_buff += value * 0.01f;

	    stat.damage *= attack_buff;
        stat.def_physical *= defed_buff;
        stat.def_magic *= magic_def_buff;
        stat.hp *= hp_buff;

        // Crit values are the base plus flat buff points.
        stat.critical_per = (float)(base_cri_probability + GetBuff(SKILL_BUFF_TYPE.CRITICAL, stat));
        stat.critical_damage = (float)(base_cri_atk + GetBuff(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
        stat.attack_speed = heroData.base_atk_spd * (1 + GetBuff(SKILL_BUFF_TYPE.ATTACK_SPEED, stat) * 0.01f);
        stat.move_speed = heroData.base_move_speed * (1 + GetBuff(SKILL_BUFF_TYPE.MOVE_SPEED, stat) * 0.01f);
        stat.attack_range = heroData.base_atk_range * (1 + GetBuff(SKILL_BUFF_TYPE.ATTACK_RANGE, stat) * 0.01f);
        // Revival time is divided by (100 + buff)/100, so the buff must stay above -100 for a
        // positive divisor.
        stat.revival_time = heroData.base_revival_time * (100f / (100f + GetBuff(SKILL_BUFF_TYPE.REVIVAL_TIME, stat)));

        // Each resistance is the data row's base plus GetResistance, which counts hero skills and
        // relics but not open skills.
        data.stun_resist = heroData.stun_resist + GetResistance(SKILL_RESISTANCE_TYPE.STUN, stat);
        data.provoke_resist = heroData.provoke_resist + GetResistance(SKILL_RESISTANCE_TYPE.AGGROS, stat);
        data.paralysis_resist = heroData.paralysis_resist + GetResistance(SKILL_RESISTANCE_TYPE.PARALYSIS, stat);
        data.freeze_resist = heroData.freeze_resist + GetResistance(SKILL_RESISTANCE_TYPE.ICE, stat);
        data.curse_resist = heroData.curse_resist + GetResistance(SKILL_RESISTANCE_TYPE.CURSE, stat);
        data.push_resist = heroData.push_resist + GetResistance(SKILL_RESISTANCE_TYPE.KNOCKBACK, stat);
        data.blew_resist = heroData.blew_resist + GetResistance(SKILL_RESISTANCE_TYPE.BLOW, stat);
        data.blood_resist = heroData.blood_resist + GetResistance(SKILL_RESISTANCE_TYPE.STEAL, stat);
        data.fence_resist = heroData.fence_resist + GetResistance(SKILL_RESISTANCE_TYPE.BIND, stat);
        data.daze_resist = heroData.daze_resist + GetResistance(SKILL_RESISTANCE_TYPE.DAZE, stat);
        data.slow_resist = heroData.slow_resist + GetResistance(SKILL_RESISTANCE_TYPE.SLOW, stat);
        data.fire_resist = heroData.fire_resist + GetResistance(SKILL_RESISTANCE_TYPE.FIRE, stat);
        data.water_resist = heroData.water_resist + GetResistance(SKILL_RESISTANCE_TYPE.WATER, stat);

        // All three avoidance values start from the same avoidance_rate and are each scaled by
        // their own percent buff. Example: rate 20 with AVOIDANCE_RANGE 50 gives avoidance_range
        // 30.
        data.avoidance = heroData.avoidance_rate;
        data.avoidance_range = heroData.avoidance_rate;
        data.avoidance_melee = heroData.avoidance_rate;
        data.avoidance += data.avoidance * (GetBuff(SKILL_BUFF_TYPE.AVOIDANCE, stat) * 0.01f);
        data.avoidance_range += data.avoidance_range * (GetBuff(SKILL_BUFF_TYPE.AVOIDANCE_RANGE, stat) * 0.01f);
        data.avoidance_melee += data.avoidance_melee * (GetBuff(SKILL_BUFF_TYPE.AVOIDANCE_MELEE, stat) * 0.01f);

        data.tribe_type = heroData.TRIBE;
        data.damage_type = heroData.hero_attack_type;
        data.atk_range = heroData.attack_range_type;

        // The final values are copied from stat, so stat must be fully computed by this point.
        data.HP = stat.hp;
        data.Damage = stat.damage;
        data.Defense_Physical = stat.def_physical;
        data.Defense_Magic = stat.def_magic;
        data.attack_range = stat.attack_range;
        data.attack_speed = stat.attack_speed;
        // Attack delay is divided by the same factor that attack speed is multiplied by. Example:
        // delay 1.0 with ATTACK_SPEED 25 gives 1.0 / 125 × 100 = 0.8.
        data.attack_delay = heroData.base_atk_delay / (100 + GetBuff(SKILL_BUFF_TYPE.ATTACK_SPEED, stat)) * 100;
        data.move_speed = stat.move_speed;
        data.revival_time = stat.revival_time;
        data.critical_probability = stat.critical_per;
        data.critical_attack = stat.critical_damage;

        // Attack class and scale are copied unchanged from the data row.
        data.atk_class = heroData.attack_class_type;
        data.character_scale = heroData.SCALE;
    }
    #endregion

    #region 버프 스킬 변경
    /// <summary>
    /// 옵션 타입 -> 종류별 옵션 번호 가져오기
    /// </summary>
    public int GetSkillToOption(SKILL_TYPE type , int sub_type) {
		// Returns the option ID for a type and sub-type, or 0 when no table entry has that pair. 0
		// is not a key in the table, so GetSkillOption(0) is null.
		Dictionary<int,int> dic = this.skillType[(int)type];
		return dic.ContainsKey(sub_type) ? dic[sub_type] : 0;
	}
    #endregion

    #region 게임 버프
    /// <summary>
    /// Routes a raw option ID into the direct game-buff store. The ID must be in the table:
    /// otherwise data is null and reading skill_type throws. Options of any other type are ignored.
    /// </summary>
    public void SetGameOption(int option,double value) {
        SkillOptionData data = GetSkillOption(option);
        if(data.skill_type == SKILL_TYPE.GAME_BUFF) {
            // The sub-type is cast straight to SKILL_GAME_BUFF_TYPE, the same correspondence
            // GetGameBuffValue uses in the other direction.
            SetGameBuff((SKILL_GAME_BUFF_TYPE)data.sub_type,value);
        }
    }

    /// <summary>
    /// Stores or replaces the value for one game-buff type; repeated calls overwrite rather than
    /// accumulate.
    /// </summary>
    public void SetGameBuff(SKILL_GAME_BUFF_TYPE type,double value) {
        if(!this.gameSkillDic.ContainsKey(type)) {
            this.gameSkillDic.Add(type, value);
        } else {
            this.gameSkillDic[type] = value;
        }
    }

    /// <summary>
    /// A type never set reads as 0.
    /// </summary>
    double GetGameBuff(SKILL_GAME_BUFF_TYPE type) {
        return this.gameSkillDic.ContainsKey(type) ? this.gameSkillDic[type] : 0;
    }
    #endregion

    #region 오픈 스킬
    /// <summary>
    /// Per-option accumulator for one open-skill bucket; values added for the same option sum.
    /// </summary>
    public class OpenSkill_Stat
    {
        public TARGET_TRIBE tribe;
        public ATTACK_RANGE_TYPE attack_type;

        public Dictionary<int, double> dicValue = new Dictionary<int, double>();

        /// <summary>
        /// Adding twice sums: Add(37, 5) then Add(37, 3) leaves 8 for option 37.
        /// </summary>
        public void Add(int option, double value)
        {
            if (!this.dicValue.ContainsKey(option))
            {
                this.dicValue.Add(option, 0);
            }

            this.dicValue[option] += value;
        }
        /// <summary>
        /// Options never added read as 0, so callers can sum buckets without checking them.
        /// </summary>
        public double Get(int option)
        {
            return this.dicValue.ContainsKey(option) ? this.dicValue[option] : 0;
        }
    }

    /// <summary>
    /// Sums the tribe bucket and the range bucket for one option; a missing bucket counts as 0.
    /// </summary>
    double GetOpen(TARGET_TRIBE tribe,ATTACK_RANGE_TYPE range,int option) {
        double value = this.openTribeDic.ContainsKey(tribe) ? this.openTribeDic[tribe].Get(option) : 0;
        value += this.openRangeDic.ContainsKey(range) ? this.openRangeDic[range].Get(option) : 0;
        return value;
    }

    /// <summary>
    /// Creates the tribe bucket on first use, then adds to it.
    /// </summary>
    void AddOpen(TARGET_TRIBE tribe,int option,double value) {
        if (!this.openTribeDic.ContainsKey(tribe))
        {
            this.openTribeDic.Add(tribe, new OpenSkill_Stat());
        }
        this.openTribeDic[tribe].Add(option, value);
    }

    /// <summary>
    /// Range-only lookup; a missing bucket gives 0.
    /// </summary>
    double GetOpen(ATTACK_RANGE_TYPE range, int option) {
        return this.openRangeDic.ContainsKey(range) ? this.openRangeDic[range].Get(option) : 0;
    }

    /// <summary>
    /// Creates the range bucket on first use, then adds to it.
    /// </summary>
    void AddOpen(ATTACK_RANGE_TYPE range, int option, double value)
    {
        if (!this.openRangeDic.ContainsKey(range))
        {
            this.openRangeDic.Add(range, new OpenSkill_Stat());
        }
        this.openRangeDic[range].Add(option, value);
    }

    /// <summary>
    /// Per-hero lookup by ukey; a hero with no open skills of its own gets 0.
    /// </summary>
    double GetMyOpen(string ukey,int option) {
        return this.openMyDic.ContainsKey(ukey) ? this.openMyDic[ukey].Get(option) : 0;
    }

    /// <summary>
    /// Creates the hero's own bucket on first use, then adds to it.
    /// </summary>
    void AddMyOpen(string ukey, int option, double value)
    {
        if (!this.openMyDic.ContainsKey(ukey))
        {
            this.openMyDic.Add(ukey, new OpenSkill_Stat());
        }
        this.openMyDic[ukey].Add(option, value);
    }

    /// <summary>
    /// 오픈 스킬 초기화
    /// </summary>
    public void UpdateOpenBuffList()
    {
        // All three open-skill caches are cleared first. Because Add sums, rebuilding without
        // clearing would count every open skill again, and heroes removed or levels lowered would
        // keep their old bonuses.
        openMyDic.Clear();
        openTribeDic.Clear();
        openRangeDic.Clear();

        // Every owned hero adds the open skills its current level has unlocked.
        foreach (HeroStat stat in MonoSingleton<HeroManager>.i.heroList){
            List<HeroOpenSkillData.Data> list = HeroOpenSkillData.i.GetDataList(stat.SKILL_ID);
            foreach (HeroOpenSkillData.Data data in list) {
                // The loop stops at the first entry the hero has not reached, so later entries are
                // skipped even if their OPEN_LEVEL is lower. This needs GetDataList to return
                // entries in ascending OPEN_LEVEL. Example: a level-30 hero with entries at 10, 20
                // and 40 gets the first two.
                if(stat.LEVEL < data.OPEN_LEVEL) break;

                SetOpenBuffList(data,stat);
            }
        }
    }

    /// <summary>
    /// 오픈 스킬 세팅
    /// </summary>
    void SetOpenBuffList(HeroOpenSkillData.Data data, HeroStat stat)
    {
        // Options of 500 and up go into the tribe-NONE bucket whatever their tribe or range, and
        // then still pass through the routing below.
        if (data.skill_option >= 500) // 게임 버프는 무조건
        {
            AddOpen(TARGET_TRIBE.NONE, data.skill_option, data.value);
        }

        // Routing by range: NONE goes by tribe, MELEE and RANGE go to the range bucket, and any
        // other range adds nothing here.
        switch (data.attack_type)
        {
            case ATTACK_RANGE_TYPE.NONE:
                // Tribe 0 means the bonus belongs to this hero alone, filed under its ukey.
                if (data.tribe == 0)
                {
                    AddMyOpen(stat.ukey, data.skill_option, data.value);
                }
                else
                {
                    // A tribe-ALL option below 500 also goes into the NONE bucket. At 500 and up
                    // that was already done above, so it is not added twice.
                    if (data.tribe == TARGET_TRIBE.ALL && data.skill_option < 500)
                        AddOpen(TARGET_TRIBE.NONE, data.skill_option, data.value);
                    // The tribe is a bit mask, and each matching bit adds the full value to that
                    // tribe's bucket. Example: HUMAN|DEMON with value 10 gives both buckets +10.
                    if ((data.tribe & TARGET_TRIBE.HUMAN) == TARGET_TRIBE.HUMAN)
                        AddOpen(TARGET_TRIBE.HUMAN, data.skill_option, data.value);
                    if ((data.tribe & TARGET_TRIBE.DEMON) == TARGET_TRIBE.DEMON)
                        AddOpen(TARGET_TRIBE.DEMON, data.skill_option, data.value);
                    if ((data.tribe & TARGET_TRIBE.UNDEAD) == TARGET_TRIBE.UNDEAD)
                        AddOpen(TARGET_TRIBE.UNDEAD, data.skill_option, data.value);
                    if ((data.tribe & TARGET_TRIBE.FURRY) == TARGET_TRIBE.FURRY)
                        AddOpen(TARGET_TRIBE.FURRY, data.skill_option, data.value);
                }
                break;
            case ATTACK_RANGE_TYPE.MELEE:
            case ATTACK_RANGE_TYPE.RANGE:
                // Melee and ranged open skills are keyed by range alone and reach every hero of
                // that range.
                AddOpen(data.attack_type, data.skill_option, data.value);
                break;
        }
    }

    /// <summary>
    /// Open-skill bonus for one hero: its tribe bucket, its range bucket and its own ukey bucket.
    /// </summary>
    double GetValueOpen(int option, HeroStat stat)
    {
        double value = GetOpen((TARGET_TRIBE)stat.tribe, stat.attack_range_type, option)
            + GetMyOpen(stat.ukey, option);
        return value;
    }
    #endregion

    #region PVP
    /// <summary>
    /// Rebuilds the ally PvP totals from the heroes of the selected league. Only passive hero
    /// skills count; open skills, relics and premium-shop bonuses are not added.
    /// </summary>
    public void UpdatePvpAllySkillBuffList()
    {
        heroPvpSkill.Clear();

        List<HeroPvp> pvpList = MonoSingleton<HeroManager>.i.GetHeroPVPList(MonoSingleton<UserDataManager>.i.selectLeague);

        foreach (HeroPvp pvp in pvpList)
        {
            HeroData.Data data = HeroData.i.GetData(pvp.ID);
            // Heroes without a data row are skipped.
            if (data == null)
                continue;

            for (int r = 0; r < data.skill_key_special.Length; r++)
            {
                HeroData.HeroSkillData heroSkill = HeroData.i.GetHeroSkillData(data.skill_key_special[r]);
                if (heroSkill == null)
                    continue;

                // A skill with a condition or a cooldown is active, so it is left out of the
                // always-on totals.
                if (heroSkill.condition > 0 || heroSkill.cooltime > 0)
                    continue;

                // Every skill is read as five option slots, so option_type and option_value must
                // each have at least five entries.
                for (int i = 0; i < 5; i++)
                {
                    // Each slot goes in with the skill's target_choice, the same call shape used
                    // to build heroSkill and heroTowerSkill.
                    heroPvpSkill.AddSkillBuffList(heroSkill.target_choice, heroSkill.option_type[i], heroSkill.option_value[i]);
                }
            }
        }
    }

    /// <summary>
    /// 스텟 보정(영웅)
    /// </summary>
    public float GetBuffPvP(SKILL_BUFF_TYPE type, HeroStat stat)
    {
        // PvP stat buff taken from the ally PvP skill totals alone.
        int skill_option = GetSkillToOption(SKILL_TYPE.BUFF, (int)type);
        double value = heroPvpSkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }


    /// <summary>
    /// PvP resistance taken from the ally PvP skill totals alone.
    /// </summary>
    public float GetResistancePvP(SKILL_RESISTANCE_TYPE type, HeroStat stat)
    {
        int skill_option = GetSkillToOption(SKILL_TYPE.RESISTANCE, (int)type);
        double value = heroPvpSkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }



    /// <summary>
    /// 히어로 적용 대상
    /// </summary>
    public void UpdateHeroStatPvP(Character_Data_Info data, HeroStat stat)
    {
        // PvP ally stat pass. It follows the normal formulas but reads heroPvpSkill through
        // GetBuffPvP and uses a fixed tribe bonus instead of the reborn bonus. The data row is
        // read without a null check, and BASE_ID is not set here.
        HeroData.Data heroData = HeroData.i.GetData(stat.ID);

        stat.tribe = heroData.TRIBE;
        stat.damage_type = heroData.hero_attack_type;
        stat.attack_range_type = heroData.attack_range_type;
        stat.SKILL_ID = heroData.SKILL_ID;
        stat.STAR = heroData.STAR;
        stat.MAX_LEVEL = heroData.hero_max_level;

        double base_atk = heroData.base_atk;
        double base_def = heroData.base_def;
        double base_magic_def = heroData.base_magic_def;
        double base_hp = heroData.base_hp;
        double base_cri_probability = heroData.base_cri_probability;
        double base_cri_atk = heroData.base_cri_atk;

        //종족 특성 증가
        if (heroData.TRIBE == MonoSingleton<UserDataManager>.i.tribe)
        {
            // Fixed tribe bonus, the float nearest 0.3 held as a double. Human, Undead and Furry
            // get about 30% on their tribe stat plus about 30% attack. Demon raises the factor to
            // about 0.6, so base_atk 100 becomes about 160.
            double tribeAttackReValue = 0.300000011920929f;
            // stat.tribe was just copied from heroData.TRIBE, so this switch goes by the hero's
            // own tribe.
            switch (stat.tribe)
            {
                case CHARACTER_TRIBE.HUMAN:
	                base_def += base_def * tribeAttackReValue;
	                base_magic_def += base_magic_def * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.DEMON:
	                tribeAttackReValue += 0.300000011920929f;
                    break;
                case CHARACTER_TRIBE.UNDEAD:
	                base_hp += base_hp * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.FURRY:
	                base_cri_probability += base_cri_probability * tribeAttackReValue;
	                base_cri_atk += base_cri_atk * tribeAttackReValue;
                    break;
            }

            base_atk += base_atk * tribeAttackReValue;
        }


        double value = 0;

        // Level buffs come from the ally PvP totals and add extra steps to LEVEL - 1.
        double damage_level = stat.LEVEL - 1 + GetBuffPvP(SKILL_BUFF_TYPE.DAMAGE_LEVEL, stat);
        double defed_level = stat.LEVEL - 1 + GetBuffPvP(SKILL_BUFF_TYPE.DEFED_LEVEL, stat);
        double hp_level = stat.LEVEL - 1 + GetBuffPvP(SKILL_BUFF_TYPE.HP_LEVEL, stat);

        // 레벨당 증가 데미지
        stat.damage = base_atk * GMath.Pow(1 + heroData.up_atk, damage_level);
        // The level and wing growth is the same as in normal mode, applied on top of the
        // tribe-raised bases.
        stat.def_physical = base_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.def_magic = base_magic_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.hp = base_hp * GMath.Pow(1 + heroData.up_hp, hp_level);

        stat.damage *= GMath.Pow(1 + heroData.up_tempered_atk, (double)stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + heroData.up_tempered_hp, (double)stat.WING_LEVEL);

        // 선택 버프
        double attack_buff = 1;
        // Percent multipliers start at 1 and read their buffs from the PvP totals.
        double defed_buff = 1;
        double magic_def_buff = 1;
        double hp_buff = 1;

        value = GetBuffPvP(SKILL_BUFF_TYPE.DAMAGE, stat);
        attack_buff += value * 0.01f;
        value = (GetBuffPvP(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffPvP(SKILL_BUFF_TYPE.DEFED_PHYSICS, stat));
        defed_buff += value * 0.01f;
        value = (GetBuffPvP(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffPvP(SKILL_BUFF_TYPE.DEFED_MAGIC, stat));
        magic_def_buff += value * 0.01f;
        value = GetBuffPvP(SKILL_BUFF_TYPE.HP, stat);
        hp_buff += value * 0.01f;

        stat.damage *= attack_buff;
        stat.def_physical *= defed_buff;
        stat.def_magic *= magic_def_buff;
        stat.hp *= hp_buff;

        // Crit values are the tribe-raised base plus flat PvP buff points.
        stat.critical_per = (float)(base_cri_probability + GetBuffPvP(SKILL_BUFF_TYPE.CRITICAL, stat));
        stat.critical_damage = (float)(base_cri_atk + GetBuffPvP(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
        stat.attack_speed = heroData.base_atk_spd * (1 + GetBuffPvP(SKILL_BUFF_TYPE.ATTACK_SPEED, stat) * 0.01f);
        stat.move_speed = heroData.base_move_speed * (1 + GetBuffPvP(SKILL_BUFF_TYPE.MOVE_SPEED, stat) * 0.01f);
        stat.attack_range = heroData.base_atk_range * (1 + GetBuffPvP(SKILL_BUFF_TYPE.ATTACK_RANGE, stat) * 0.01f);
        // Revival time uses the same 100 / (100 + buff) scaling as normal mode.
        stat.revival_time = heroData.base_revival_time * (100f / (100f + GetBuffPvP(SKILL_BUFF_TYPE.REVIVAL_TIME, stat)));

        // Resistances add only PvP skill bonuses to the data row's base values.
        data.stun_resist = heroData.stun_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.STUN, stat);
        data.provoke_resist = heroData.provoke_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.AGGROS, stat);
        data.paralysis_resist = heroData.paralysis_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.PARALYSIS, stat);
        data.freeze_resist = heroData.freeze_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.ICE, stat);
        data.curse_resist = heroData.curse_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.CURSE, stat);
        data.push_resist = heroData.push_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.KNOCKBACK, stat);
        data.blew_resist = heroData.blew_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.BLOW, stat);
        data.blood_resist = heroData.blood_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.STEAL, stat);
        data.fence_resist = heroData.fence_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.BIND, stat);
        data.daze_resist = heroData.daze_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.DAZE, stat);
        data.slow_resist = heroData.slow_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.SLOW, stat);
        data.fire_resist = heroData.fire_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.FIRE, stat);
        data.water_resist = heroData.water_resist + GetResistancePvP(SKILL_RESISTANCE_TYPE.WATER, stat);

        // PvP avoidance does not use the data row's avoidance_rate: all three values come from
        // buffs alone, and range and melee avoidance are then raised by the general avoidance
        // percent. Example: AVOIDANCE 10 and AVOIDANCE_RANGE 20 give avoidance_range 20 + 20 × 0.1
        // = 22.
        data.avoidance = GetBuffPvP(SKILL_BUFF_TYPE.AVOIDANCE, stat);
        data.avoidance_range = GetBuffPvP(SKILL_BUFF_TYPE.AVOIDANCE_RANGE, stat);
        data.avoidance_melee = GetBuffPvP(SKILL_BUFF_TYPE.AVOIDANCE_MELEE, stat);
        data.avoidance_range += data.avoidance_range * (data.avoidance * 0.01f);
        data.avoidance_melee += data.avoidance_melee * (data.avoidance * 0.01f);

        data.tribe_type = heroData.TRIBE;
        data.damage_type = heroData.hero_attack_type;
        data.atk_range = heroData.attack_range_type;

        data.HP = stat.hp;
        data.Damage = stat.damage;
        // The added-damage percent is reset to 0 for PvP.
        data.Damage_add_per = 0;
        data.Defense_Physical = stat.def_physical;
        data.Defense_Magic = stat.def_magic;
        data.attack_range = stat.attack_range;
        data.attack_speed = stat.attack_speed;
        // Attack delay is divided by the same factor attack speed is multiplied by, using the PvP
        // speed buff.
        data.attack_delay = heroData.base_atk_delay / (100 + GetBuffPvP(SKILL_BUFF_TYPE.ATTACK_SPEED, stat)) * 100;
        data.move_speed = stat.move_speed;
        data.revival_time = stat.revival_time;
        data.critical_probability = stat.critical_per;
        data.critical_attack = stat.critical_damage;


        data.character_scale = heroData.SCALE;
    }

    #region 상대편 버프
    /// <summary>
    /// Rebuilds the enemy PvP totals from HeroManager.enemyPvpList, with the same passive-only
    /// filter and five-slot read as the ally list.
    /// </summary>
    public void UpdatePvpEnemySkillBuffList()
    {
        heroPvpEnemySkill.Clear();

        List<HeroPvp> enemyList = MonoSingleton<HeroManager>.i.enemyPvpList;

        foreach (HeroPvp pvp in enemyList)
        {
            HeroData.Data data = HeroData.i.GetData(pvp.ID);
            // Enemy heroes without a data row are skipped.
            if (data == null)
                continue;

            for (int r = 0; r < data.skill_key_special.Length; r++)
            {
                HeroData.HeroSkillData heroSkill = HeroData.i.GetHeroSkillData(data.skill_key_special[r]);
                if (heroSkill == null)
                    continue;

                // Skills with a condition or a cooldown are active and are left out.
                if (heroSkill.condition > 0 || heroSkill.cooltime > 0)
                    continue;

                for (int i = 0; i < 5; i++)
                {
                    heroPvpEnemySkill.AddSkillBuffList(heroSkill.target_choice, heroSkill.option_type[i], heroSkill.option_value[i]);
                }
            }
        }
    }

    /// <summary>
    /// 스텟 보정(영웅)
    /// </summary>
    public float GetBuffPvPEnemy(SKILL_BUFF_TYPE type, HeroStat stat)
    {
        // Enemy stat buff taken from the enemy PvP skill totals alone.
        int skill_option = GetSkillToOption(SKILL_TYPE.BUFF, (int)type);
        double value = heroPvpEnemySkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }

    /// <summary>
    /// Enemy resistance taken from the enemy PvP skill totals alone.
    /// </summary>
    public float GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE type, HeroStat stat)
    {
        int skill_option = GetSkillToOption(SKILL_TYPE.RESISTANCE, (int)type);
        double value = heroPvpEnemySkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }


    /// <summary>
    /// 히어로 적용 대상
    /// </summary>
    public void UpdateEnemyStatPvP(Character_Data_Info data, HeroStat stat)
    {
        // Enemy PvP stat pass. It matches the ally pass but reads heroPvpEnemySkill, and after
        // crit it scales each tribe's own stat down.
        HeroData.Data heroData = HeroData.i.GetData(stat.ID);

        stat.tribe = heroData.TRIBE;
        stat.damage_type = heroData.hero_attack_type;
        stat.attack_range_type = heroData.attack_range_type;
        stat.SKILL_ID = heroData.SKILL_ID;
        stat.STAR = heroData.STAR;
        stat.MAX_LEVEL = heroData.hero_max_level;

        double base_atk = heroData.base_atk;
        double base_def = heroData.base_def;
        double base_magic_def = heroData.base_magic_def;
        double base_hp = heroData.base_hp;
        double base_cri_probability = heroData.base_cri_probability;
        double base_cri_atk = heroData.base_cri_atk;

        //종족 특성 증가
        if (heroData.TRIBE == MonoSingleton<UserDataManager>.i.tribe)
        {
            // The bonus check compares the enemy hero's tribe with the local player's chosen
            // tribe, and the values match the ally pass: about 30%, or about 60% attack for Demon.
            double tribeAttackReValue = 0.300000011920929f;
            switch (stat.tribe)
            {
                case CHARACTER_TRIBE.HUMAN:
	                base_def += base_def * tribeAttackReValue;
	                base_magic_def += base_magic_def * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.DEMON:
	                tribeAttackReValue += 0.300000011920929f;
                    break;
                case CHARACTER_TRIBE.UNDEAD:
	                base_hp += base_hp * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.FURRY:
	                base_cri_probability += base_cri_probability * tribeAttackReValue;
	                base_cri_atk += base_cri_atk * tribeAttackReValue;
                    break;
            }

            base_atk += base_atk * tribeAttackReValue;
        }


        double value = 0;

        // Level buffs come from the enemy totals and add extra steps to LEVEL - 1.
        double damage_level = stat.LEVEL - 1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.DAMAGE_LEVEL, stat);
        double defed_level = stat.LEVEL - 1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.DEFED_LEVEL, stat);
        double hp_level = stat.LEVEL - 1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.HP_LEVEL, stat);

        // 레벨당 증가 데미지
        stat.damage = base_atk * GMath.Pow(1 + heroData.up_atk, damage_level);
        stat.def_physical = base_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.def_magic = base_magic_def * GMath.Pow(1 + heroData.up_def, defed_level);
        stat.hp = base_hp * GMath.Pow(1 + heroData.up_hp, hp_level);

        stat.damage *= GMath.Pow(1 + heroData.up_tempered_atk, (double)stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + heroData.up_tempered_hp, (double)stat.WING_LEVEL);

        // 선택 버프
        double attack_buff = 1;
        double defed_buff = 1;
        double magic_def_buff = 1;
        double hp_buff = 1;

        value = GetBuffPvPEnemy(SKILL_BUFF_TYPE.DAMAGE, stat);
        attack_buff += value * 0.01f;
        value = (GetBuffPvPEnemy(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffPvPEnemy(SKILL_BUFF_TYPE.DEFED_PHYSICS, stat));
        defed_buff += value * 0.01f;
        value = (GetBuffPvPEnemy(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffPvPEnemy(SKILL_BUFF_TYPE.DEFED_MAGIC, stat));
        magic_def_buff += value * 0.01f;
        value = GetBuffPvPEnemy(SKILL_BUFF_TYPE.HP, stat);
        hp_buff += value * 0.01f;

        stat.damage *= attack_buff;
        stat.def_physical *= defed_buff;
        stat.def_magic *= magic_def_buff;
        stat.hp *= hp_buff;

        // Crit values are computed here, before the tribe scaling below changes them.
        stat.critical_per = (float)(base_cri_probability + GetBuffPvPEnemy(SKILL_BUFF_TYPE.CRITICAL, stat));
        stat.critical_damage = (float)(base_cri_atk + GetBuffPvPEnemy(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));

        //종족 특성
        switch (stat.tribe)
        {
            // After all buffs, the enemy's tribe stat is cut to about 30% of its computed value,
            // whether or not the bonus above applied. Example: a Human with def_physical 1000 ends
            // at about 300, and Furry crit chance 20 ends at 6.
            case CHARACTER_TRIBE.HUMAN:
	            stat.def_physical *= 0.30000001192092896f;
	            stat.def_magic *= 0.30000001192092896f;
                break;
            case CHARACTER_TRIBE.DEMON:
	            stat.damage *= 0.30000001192092896f;
                break;
            case CHARACTER_TRIBE.UNDEAD:
	            stat.hp *= 0.30000001192092896f;
                break;
            case CHARACTER_TRIBE.FURRY:
	            stat.critical_per *= 0.3f;
	            stat.critical_damage *= 0.3f;
                break;
        }

        // Speed, range and revival are computed after the tribe scaling, so it does not touch
        // them.
        stat.attack_speed = heroData.base_atk_spd * (1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.ATTACK_SPEED, stat) * 0.01f);
        stat.move_speed = heroData.base_move_speed * (1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.MOVE_SPEED, stat) * 0.01f);
        stat.attack_range = heroData.base_atk_range * (1 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.ATTACK_RANGE, stat) * 0.01f);
        stat.revival_time = heroData.base_revival_time * (100f / (100f + GetBuffPvPEnemy(SKILL_BUFF_TYPE.REVIVAL_TIME, stat)));

        // Resistances add only enemy skill bonuses to the data row's base values.
        data.stun_resist = heroData.stun_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.STUN, stat);
        data.provoke_resist = heroData.provoke_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.AGGROS, stat);
        data.paralysis_resist = heroData.paralysis_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.PARALYSIS, stat);
        data.freeze_resist = heroData.freeze_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.ICE, stat);
        data.curse_resist = heroData.curse_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.CURSE, stat);
        data.push_resist = heroData.push_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.KNOCKBACK, stat);
        data.blew_resist = heroData.blew_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.BLOW, stat);
        data.blood_resist = heroData.blood_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.STEAL, stat);
        data.fence_resist = heroData.fence_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.BIND, stat);
        data.daze_resist = heroData.daze_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.DAZE, stat);
        data.slow_resist = heroData.slow_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.SLOW, stat);
        data.fire_resist = heroData.fire_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.FIRE, stat);
        data.water_resist = heroData.water_resist + GetResistancePvPEnemy(SKILL_RESISTANCE_TYPE.WATER, stat);

        // As in the ally pass, avoidance comes from buffs alone, and range and melee avoidance are
        // then raised by the general avoidance percent.
        data.avoidance = GetBuffPvPEnemy(SKILL_BUFF_TYPE.AVOIDANCE, stat);
        data.avoidance_range = GetBuffPvPEnemy(SKILL_BUFF_TYPE.AVOIDANCE_RANGE, stat);
        data.avoidance_melee = GetBuffPvPEnemy(SKILL_BUFF_TYPE.AVOIDANCE_MELEE, stat);
        data.avoidance_range += data.avoidance_range * (data.avoidance * 0.01f);
        data.avoidance_melee += data.avoidance_melee * (data.avoidance * 0.01f);

        data.tribe_type = heroData.TRIBE;
        data.damage_type = heroData.hero_attack_type;
        data.atk_range = heroData.attack_range_type;

        data.HP = stat.hp;
        data.Damage = stat.damage;
        // The added-damage percent is reset to 0 for the enemy as well.
        data.Damage_add_per = 0;
        data.Defense_Physical = stat.def_physical;
        data.Defense_Magic = stat.def_magic;
        data.attack_range = stat.attack_range;
        data.attack_speed = stat.attack_speed;
        // Attack delay uses the enemy speed buff in the same 100 / (100 + buff) form.
        data.attack_delay = heroData.base_atk_delay / (100 + GetBuffPvPEnemy(SKILL_BUFF_TYPE.ATTACK_SPEED, stat)) * 100;
        data.move_speed = stat.move_speed;
        data.revival_time = stat.revival_time;
        data.critical_probability = stat.critical_per;
        data.critical_attack = stat.critical_damage;


        data.character_scale = heroData.SCALE;
    }

    #endregion
    #endregion


    #region 유물
    /// <summary>
    /// Relic value for one tribe bucket, 0 if the bucket does not exist.
    /// </summary>
    double GetRelics(TARGET_TRIBE tribe, int skill_option)
    {
        return this.relicsTribeDic.ContainsKey(tribe) ? this.relicsTribeDic[tribe].Get(skill_option) : 0;
    }
    /// <summary>
    /// Creates the tribe bucket on first use; values for the same option sum.
    /// </summary>
    void AddRelics(TARGET_TRIBE tribe, int skill_option, double value)
    {
        if (!this.relicsTribeDic.ContainsKey(tribe))
        {
            this.relicsTribeDic.Add(tribe, new SkillOption_Stat());
        }
        this.relicsTribeDic[tribe].Add(skill_option, value);
    }

    /// <summary>
    /// Relic value for one range bucket, 0 if the bucket does not exist.
    /// </summary>
    double GetRelics(ATTACK_RANGE_TYPE range, int skill_option)
    {
        return this.relicsRangeDic.ContainsKey(range) ? this.relicsRangeDic[range].Get(skill_option) : 0;
    }
    /// <summary>
    /// Creates the range bucket on first use; values for the same option sum.
    /// </summary>
    void AddRelics(ATTACK_RANGE_TYPE range, int skill_option, double value)
    {
        if (!this.relicsRangeDic.ContainsKey(range))
        {
            this.relicsRangeDic.Add(range, new SkillOption_Stat());
        }
        this.relicsRangeDic[range].Add(skill_option, value);
    }

    /// <summary>
    /// 유물 초기화
    /// </summary>
    public void UpdateRelicsBuffList()
    {
        // Both relic caches are cleared first so that relics no longer owned stop counting and the
        // summing in Add does not double the totals.
        this.relicsTribeDic.Clear();
        this.relicsRangeDic.Clear();

        // Distinct group IDs seen on owned relics. Each group's tiers are applied once, however
        // many of its relics are owned.
        List<int> dicGroup = new List<int>();

        foreach (RelicsStat stat in MonoSingleton<RelicsManager>.i.RelicsList)
        {
            // Relics without a data row add nothing and do not register a group.
            RelicsData.Data data = RelicsData.i.GetData(stat.ID);
            if (data == null)
                continue;

            // 옵션
            for (int i = 0; i < 2; i++)
            {
                // A skill of 0 marks an empty slot. Slot 0 uses the relic's value1 and slot 1 its
                // value2. Relic SKILL values are option IDs and go straight to SetRelicsOption.
                if (data.SKILL[i] == 0)
                    continue;
                SetRelicsOption(data.TRIBE, ATTACK_RANGE_TYPE.NONE, data.SKILL[i], i == 0 ? stat.value1 : stat.value2);
            }

            // 그룹 옵션
            if (data.GROUP_ID > 0 && !dicGroup.Contains(data.GROUP_ID))
                dicGroup.Add(data.GROUP_ID);
        }

        // Group tiers are applied only after every relic has been read, so each group ID is
        // handled once.
        foreach (int GROUP_ID in dicGroup)
        {
            // The group's owned count from RelicsManager decides which tiers unlock.
            int group_count = MonoSingleton<RelicsManager>.i.GetGroupCount(GROUP_ID);

            List<RelicsData.GroupData> list = RelicsData.i.GetGroupData(GROUP_ID);
            foreach (RelicsData.GroupData group in list)
            {
                // Every tier whose COUNT is at most the owned count applies, so tiers stack.
                // Example: with 3 owned, the tiers for 2 and 3 both apply and the tier for 4 is
                // skipped.
                if (group.COUNT > group_count)
                    continue;
                // A tier tied to a hero base ID applies only when some owned hero has that
                // BASE_ID.
                if (group.tribe_hero > 0 && MonoSingleton<HeroManager>.i.heroList.Find(I => I.BASE_ID == group.tribe_hero) == null)
                    continue;

                // Group SKILL entries are hero skill keys, not option IDs. SetRelicsGroupSkill
                // expands each one into its option slots, all with the tier's value.
                SetRelicsGroupSkill(group.TRIBE, ATTACK_RANGE_TYPE.NONE, group.SKILL[0], group.skill_value[0]);
                SetRelicsGroupSkill(group.TRIBE, ATTACK_RANGE_TYPE.NONE, group.SKILL[1], group.skill_value[1]);
            }
        }
    }

    /// <summary>
    /// Looks up a hero skill and files each of its option slots with the same value; an unknown key
    /// adds nothing.
    /// </summary>
    void SetRelicsGroupSkill(TARGET_TRIBE tribe, ATTACK_RANGE_TYPE range, int skill_key, double value)
    {
        HeroData.HeroSkillData skill = HeroData.i.GetHeroSkillData(skill_key);
        if (skill == null)
            return;

        for (int i = 0; i < skill.option_type.Length; i++)
        {
            // Slots below 1 are empty and are skipped.
            if (skill.option_type[i] < 1)
                continue;
            SetRelicsOption(tribe, range, skill.option_type[i], value);
        }
    }

    /// <summary>
    /// Files one relic option by tribe; options missing from the table are dropped. The range
    /// argument does not change where the value goes.
    /// </summary>
    void SetRelicsOption(TARGET_TRIBE tribe, ATTACK_RANGE_TYPE range, int skill_option, double value)
    {
        SkillOptionData option = GetSkillOption(skill_option);
        if (option == null)
            return;

        // Tribe 0 and every GAME_BUFF option go to the NONE bucket, which is where
        // GetGameBuffRelicsValue reads. A GAME_BUFF option that carries tribe bits is not also
        // split per tribe.
        if (tribe == 0 || option.skill_type == SKILL_TYPE.GAME_BUFF)
        {
            AddRelics(TARGET_TRIBE.NONE, skill_option, value);
        }
        else
        {
            // The tribe is a bit mask, and each matching bit adds the full value to that tribe's
            // bucket.
            if ((tribe & TARGET_TRIBE.HUMAN) == TARGET_TRIBE.HUMAN)
                AddRelics(TARGET_TRIBE.HUMAN, skill_option, value);
            if ((tribe & TARGET_TRIBE.DEMON) == TARGET_TRIBE.DEMON)
                AddRelics(TARGET_TRIBE.DEMON, skill_option, value);
            if ((tribe & TARGET_TRIBE.UNDEAD) == TARGET_TRIBE.UNDEAD)
                AddRelics(TARGET_TRIBE.UNDEAD, skill_option, value);
            if ((tribe & TARGET_TRIBE.FURRY) == TARGET_TRIBE.FURRY)
                AddRelics(TARGET_TRIBE.FURRY, skill_option, value);
        }
    }

    /// <summary>
    /// Relic bonus for one hero: its range bucket plus its tribe bucket, with CHARACTER_TRIBE cast
    /// to TARGET_TRIBE.
    /// </summary>
    double GetValueRelics(int skill_option, HeroStat stat)
    {
        return GetRelics(stat.attack_range_type, skill_option) + GetRelics((TARGET_TRIBE)stat.tribe, skill_option);
    }
    #endregion

    #region 영웅 스킬 데이터
    /// <summary>
    /// Per-option accumulator for the relic buckets. It works like OpenSkill_Stat: values for the
    /// same option sum and unset options read as 0.
    /// </summary>
    public class SkillOption_Stat
    {
        public TARGET_TRIBE tribe;
        public ATTACK_RANGE_TYPE attack_type;

        public Dictionary<int, double> dicValue = new Dictionary<int, double>();

        /// <summary>
        /// Creates the option at 0 on first use so the += below always has a key to add to.
        /// </summary>
        public void Add(int option, double value)
        {
            if (!this.dicValue.ContainsKey(option))
            {
                this.dicValue.Add(option, 0);
            }

            this.dicValue[option] += value;
        }
        /// <summary>
        /// Options never added read as 0.
        /// </summary>
        public double Get(int option)
        {
            return this.dicValue.ContainsKey(option) ? this.dicValue[option] : 0;
        }
    }

    /// <summary>
    /// 히어로 스킬 초기화
    /// </summary>
    public void UpdateSkillBuffList()
    {
        // Cleared first so that the rebuild from heroList and premium purchases does not add onto
        // old totals.
        this.heroSkill.Clear();

        foreach (HeroStat stat in MonoSingleton<HeroManager>.i.heroList)
        {
            HeroData.Data data = HeroData.i.GetData(stat.ID);
            // Heroes without a data row are skipped.
            if (data == null)
                continue;
            
            for (int r = 0; r < data.skill_key_special.Length; r++)
            {
                // Unknown skill keys are skipped.
                HeroData.HeroSkillData heroSkill = HeroData.i.GetHeroSkillData(data.skill_key_special[r]);
                if (heroSkill == null)
                    continue;

                // 액티브 스킬이면 패스
                if (heroSkill.condition > 0 || heroSkill.cooltime > 0)
                    continue;

                // Every passive skill contributes all five option slots, so its option arrays need
                // at least five entries.
                for (int i = 0; i < 5; i++)
                {
                    this.heroSkill.AddSkillBuffList(heroSkill.target_choice, heroSkill.option_type[i], heroSkill.option_value[i]);
                }
            }
        }

        // 프리미엄 상점 추가
        foreach (USER_SHOP_PRIMIUM primium in MonoSingleton<UserDataManager>.i.shop_primium_list)
        {
            // Each premium purchase adds LEVEL × its first option value under its first option
            // type, for all tribes. Example: LEVEL 3 with option_value_1[0] of 2 adds 6. The shop
            // row is read without a null check, so every purchase ID must have one.
            ShopData.Data shop_data = ShopData.i.GetData(primium.ID);
            this.heroSkill.AddSkillBuffList(TARGET_TRIBE.ALL, shop_data.option_type_1[0], primium.LEVEL * shop_data.option_value_1[0]);
        }
    }
    #endregion

    #region 탑
   
    /// <summary>
    /// Rebuilds the tower totals from HeroManager.towerList with the same passive-only filter. As
    /// in PvP, open skills, relics and premium-shop bonuses are not included.
    /// </summary>
    public void UpdateTowerAllySkillBuffList()
    {
        heroTowerSkill.Clear();

        foreach (HeroPvp pvp in MonoSingleton<HeroManager>.i.towerList)
        {
            HeroData.Data data = HeroData.i.GetData(pvp.ID);
            // Tower heroes without a data row are skipped.
            if (data == null)
                continue;

            for (int r = 0; r < data.skill_key_special.Length; r++)
            {
                HeroData.HeroSkillData heroSkill = HeroData.i.GetHeroSkillData(data.skill_key_special[r]);
                if (heroSkill == null)
                    continue;

                // Skills with a condition or a cooldown are active and are left out.
                if (heroSkill.condition > 0 || heroSkill.cooltime > 0)
                    continue;

                for (int i = 0; i < 5; i++)
                {
                    heroTowerSkill.AddSkillBuffList(heroSkill.target_choice, heroSkill.option_type[i], heroSkill.option_value[i]);
                }
            }
        }
    }

    /// <summary>
    /// 스텟 보정(영웅)
    /// </summary>
    public float GetBuffTower(SKILL_BUFF_TYPE type, HeroStat stat)
    {
        // Tower stat buff taken from the tower skill totals alone.
        int skill_option = GetSkillToOption(SKILL_TYPE.BUFF, (int)type);
        double value = heroTowerSkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }

    /// <summary>
    /// Tower resistance taken from the tower skill totals alone.
    /// </summary>
    public float GetResistanceTower(SKILL_RESISTANCE_TYPE type, HeroStat stat)
    {
        int skill_option = GetSkillToOption(SKILL_TYPE.RESISTANCE, (int)type);
        double value = heroTowerSkill.GetValueSkill(skill_option, stat);
        return (float)value;
    }

    /// <summary>
    /// 히어로 적용 대상
    /// </summary>
    public void UpdateHeroStatTower(Character_Data_Info data, HeroStat stat)
    {
        // Tower stat pass. It reads heroTowerSkill through GetBuffTower and uses the fixed tribe
        // bonus the PvP passes use, with no reborn bonus.
        HeroData.Data heroData = HeroData.i.GetData(stat.ID);

        stat.tribe = heroData.TRIBE;
        stat.damage_type = heroData.hero_attack_type;
        stat.attack_range_type = heroData.attack_range_type;
        stat.SKILL_ID = heroData.SKILL_ID;
        stat.STAR = heroData.STAR;
        stat.MAX_LEVEL = heroData.hero_max_level;

        double base_atk = heroData.base_atk;
        double base_def = heroData.base_def;
        double base_magic_def = heroData.base_magic_def;
        double base_hp = heroData.base_hp;
        double base_cri_probability = heroData.base_cri_probability;
        double base_cri_atk = heroData.base_cri_atk;
        //종족 특성 증가
        if (heroData.TRIBE == MonoSingleton<UserDataManager>.i.tribe)
        {
            // 0.3f widens to the same double as the 0.30000001192092896f literal, so the values
            // match PvP: about 30%, or about 60% attack for Demon.
            double tribeAttackReValue = 0.3f;
            switch (stat.tribe)
            {
                case CHARACTER_TRIBE.HUMAN:
	                base_def += base_def * tribeAttackReValue;
	                base_magic_def += base_magic_def * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.DEMON:
	                tribeAttackReValue += 0.30000001192092896f;
                    break;
                case CHARACTER_TRIBE.UNDEAD:
	                base_hp += base_hp * tribeAttackReValue;
                    break;
                case CHARACTER_TRIBE.FURRY:
	                base_cri_probability += base_cri_probability * tribeAttackReValue;
	                base_cri_atk += base_cri_atk * tribeAttackReValue;
                    break;
            }

            base_atk += base_atk * tribeAttackReValue;
        }

        double value = 0;

        // 레벨당 증가 데미지
        value = GetBuffTower(SKILL_BUFF_TYPE.DAMAGE_LEVEL, stat);
        // The exponent is LEVEL - 1 plus the buff, as in the other modes, so a level-1 hero gets
        // the base stats.
        stat.damage = base_atk * GMath.Pow(1 + heroData.up_atk, (stat.LEVEL - 1 + value));
        // A single DEFED_LEVEL value feeds both defenses, so physical and magic defense grow by
        // the same number of steps.
        value = GetBuffTower(SKILL_BUFF_TYPE.DEFED_LEVEL, stat);
        stat.def_physical = base_def * GMath.Pow(1 + heroData.up_def, (stat.LEVEL - 1 + value));
        stat.def_magic = base_magic_def * GMath.Pow(1 + heroData.up_def, (stat.LEVEL - 1 + value));
        value = GetBuffTower(SKILL_BUFF_TYPE.HP_LEVEL, stat);
        stat.hp = base_hp * GMath.Pow(1 + heroData.up_hp, (stat.LEVEL - 1 + value));

        // Wing growth multiplies the level-grown values, as in the other modes.
        stat.damage *= GMath.Pow(1 + heroData.up_tempered_atk, (double)stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + heroData.up_tempered_def, (double)stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + heroData.up_tempered_hp, (double)stat.WING_LEVEL);

        // 선택 버프
        double attack_buff = 1;
        // Multipliers start at 1 and read their buffs from the tower totals.
        double defed_buff = 1;
        double magic_def_buff = 1;
        double hp_buff = 1;

        value = GetBuffTower(SKILL_BUFF_TYPE.DAMAGE, stat);
        attack_buff += value * 0.01f;
        // DEFED counts toward both defenses, while DEFED_PHYSICS and DEFED_MAGIC each count toward
        // one.
        value = (GetBuffTower(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffTower(SKILL_BUFF_TYPE.DEFED_PHYSICS, stat));
        defed_buff += value * 0.01f;
        value = (GetBuffTower(SKILL_BUFF_TYPE.DEFED, stat) + GetBuffTower(SKILL_BUFF_TYPE.DEFED_MAGIC, stat));
        magic_def_buff += value * 0.01f;
        value = GetBuffTower(SKILL_BUFF_TYPE.HP, stat);
        hp_buff += value * 0.01f;

        stat.damage *= attack_buff;
        stat.def_physical *= defed_buff;
        stat.def_magic *= magic_def_buff;
        stat.hp *= hp_buff;

        // Speed, range, crit and revival use the same formulas as the other modes, with tower
        // buffs; only the order of the assignments differs.
        stat.attack_speed = heroData.base_atk_spd * (1 + GetBuffTower(SKILL_BUFF_TYPE.ATTACK_SPEED, stat) * 0.01f);
        stat.move_speed = heroData.base_move_speed * (1 + GetBuffTower(SKILL_BUFF_TYPE.MOVE_SPEED, stat) * 0.01f);
        stat.attack_range = heroData.base_atk_range * (1 + GetBuffTower(SKILL_BUFF_TYPE.ATTACK_RANGE, stat) * 0.01f);
        stat.critical_per = (float)(base_cri_probability + GetBuffTower(SKILL_BUFF_TYPE.CRITICAL, stat));
        stat.critical_damage = (float)(base_cri_atk + GetBuffTower(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
        stat.revival_time = heroData.base_revival_time * (100f / (100f + GetBuffTower(SKILL_BUFF_TYPE.REVIVAL_TIME, stat)));

        // Resistances add only tower skill bonuses to the data row's base values.
        data.stun_resist = heroData.stun_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.STUN, stat);
        data.provoke_resist = heroData.provoke_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.AGGROS, stat);
        data.paralysis_resist = heroData.paralysis_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.PARALYSIS, stat);
        data.freeze_resist = heroData.freeze_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.ICE, stat);
        data.curse_resist = heroData.curse_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.CURSE, stat);
        data.push_resist = heroData.push_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.KNOCKBACK, stat);
        data.blew_resist = heroData.blew_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.BLOW, stat);
        data.blood_resist = heroData.blood_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.STEAL, stat);
        data.fence_resist = heroData.fence_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.BIND, stat);
        data.daze_resist = heroData.daze_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.DAZE, stat);
        data.slow_resist = heroData.slow_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.SLOW, stat);
        data.fire_resist = heroData.fire_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.FIRE, stat);
        data.water_resist = heroData.water_resist + GetResistanceTower(SKILL_RESISTANCE_TYPE.WATER, stat);

        // Avoidance comes from buffs alone, and range and melee avoidance are then raised by the
        // general avoidance percent, as in PvP.
        data.avoidance = GetBuffTower(SKILL_BUFF_TYPE.AVOIDANCE, stat);
        data.avoidance_range = GetBuffTower(SKILL_BUFF_TYPE.AVOIDANCE_RANGE, stat);
        data.avoidance_melee = GetBuffTower(SKILL_BUFF_TYPE.AVOIDANCE_MELEE, stat);
        data.avoidance_range += data.avoidance_range * (data.avoidance * 0.01f);
        data.avoidance_melee += data.avoidance_melee * (data.avoidance * 0.01f);

        data.tribe_type = heroData.TRIBE;
        data.damage_type = heroData.hero_attack_type;
        data.atk_range = heroData.attack_range_type;

        data.HP = stat.hp;
        data.Damage = stat.damage;
        data.Defense_Physical = stat.def_physical;
        data.Defense_Magic = stat.def_magic;
        data.attack_range = stat.attack_range;
        data.attack_speed = stat.attack_speed;
        // Attack delay uses the tower speed buff in the same 100 / (100 + buff) form.
        data.attack_delay = heroData.base_atk_delay / (100 + GetBuffTower(SKILL_BUFF_TYPE.ATTACK_SPEED, stat)) * 100;
        data.move_speed = stat.move_speed;
        data.revival_time = stat.revival_time;
        data.critical_probability = stat.critical_per;
        data.critical_attack = stat.critical_damage;


        data.character_scale = heroData.SCALE;
    }

    #endregion
}
