/*
 * Tracks the player's daily quests: ResetDailyQuest picks up to five missions at random from
 * MissionData, the Add* hooks raise their counters, and OnQuestCheck decides when a quest can be
 * rewarded. The quest list and its reset day are saved as JSON under a per-account key through
 * GSaveManager. Init loads that save, and Start then compares the stored day with today and
 * rebuilds the list when the stored day is earlier. The two achievement lists are kept apart and
 * are only rebuilt from a status string or flagged as rewarded. isChange marks unsaved counter
 * progress, and Save clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MissionManager : MonoSingleton<MissionManager>
{
	// 퀘스트
	[HideInInspector]
	public List<DailyQuestStat> questList = new List<DailyQuestStat>();
	/// <summary>
	/// Reset day of the current quest list, compared with GDateTime.Now.GetYourMonthDay() in Start;
	/// ResetDailyQuest overwrites it with today's value.
	/// </summary>
	[HideInInspector]
	public int questDate = 20180101;
	/// <summary>
	/// Cap on quests drawn per reset; fewer are drawn when the mission pool runs out first.
	/// </summary>
	private const int questMax = 5;

	[HideInInspector]
	public List<AchievementsStat>	achievementsList = new List<AchievementsStat>();
	[HideInInspector]
	public List<AchievementsStat>	userLevelList = new List<AchievementsStat>();

	/// <summary>
	/// Each value is the quest index stored in DailyQuestStat.index and compared with MissionData's
	/// achievement_index, so renumbering breaks saved lists. AddMaterial relies on GET_CLOTH to
	/// GET_PARTS being consecutive.
	/// </summary>
	public enum QUEST_TYPE
	{
		KILL_MONSTER = 1,					// 몬스터처지
		KILL_SKY_MONSTER = 2,				// 비행몬스터처지
		KILL_GROUND_MONSTER = 3,			// 지상몬스터처지
		KILL_BOSS_MONSTER = 4,				// 보스몬스터
		STAGE = 5,							// 스테이지 달성
		USER_LEVEL = 6,						// 유저 레벨
		HERO_LEVEL = 7,						// 수호신 레벨
		STAGE_HUMAN = 8,					// 문명에서 인간스테이지 진행
		STAGE_FURRY = 9,					// 문명에서 수인스테이지 진행
		STAGE_UNDEAD = 10,					// 문명에서 언데드스테이지 진행
		STAGE_DEMON = 11,					// 문명에서 마족스테이지 진행
		HERO_UPGRADE = 12,					// 수호신 강화 횟수
		DUNGEON = 13,						// 던전 클리어 횟수
		PVP = 14,							// PVP 도전 횟수
		PVP_WIN = 15,						// PVP 승리 횟수
		TOWER = 16,							// Tower 도전 횟수
		TOWER_WIN = 17,						// Tower 승리 횟수
		GET_CLOTH = 18,						// 직조 재료 획득량
		GET_LEATHER = 19,					// 가죽 재료 획득량
		GET_IRON = 20,						// 철 재료 획득량
		GET_PARTS = 21,						// 파츠 재료 획득량
		USE_BLOCK_SKILL = 22,				// 블록작전 사용횟수
		USE_LINK_BLOCK_SKILL = 23,			// 일점사 횟수
		USE_LINK_BLOCK_SKILL_2 = 24,		// 일점사 일반 완료횟수
		USE_LINK_BLOCK_SKILL_3 = 25,		// 일점사 궁극 완료 횟수
		USE_BOLT_BLOCK_SKILL_2 = 26,		// 낙뢰 일반성공
		USE_BOLT_BLOCK_SKILL_3 = 27,		// 낙뢰 궁극 성공
		USE_STONE_BLOCK_SKILL_2 = 28,		// 낙석 일반성공
		USE_STONE_BLOCK_SKILL_3 = 29,		// 낙석 궁극 성공
		USE_ARROW_BLOCK_SKILL_2 = 30,		// 속사 일반성공
		USE_ARROW_BLOCK_SKILL_3 = 31,		// 속사 궁극 성공
		USE_SHIELD_BLOCK_SKILL_2 = 32,		// 수호 일반성공
		USE_SHIELD_BLOCK_SKILL_3 = 33,		// 수호 궁극 성공
		USE_HEAL_BLOCK_SKILL_2 = 34,			// 회복 일반성공
		USE_HEAL_BLOCK_SKILL_3 = 35,		// 회복 궁극 성공
	}
	/// <summary>
	/// Set by every Add* counter and cleared by Save; only OnApplicationQuit checks it before
	/// writing.
	/// </summary>
	[HideInInspector]
	public bool isChange { get; set; }

	public override void Init()
	{
		isChange = false;

		// Loading here puts the saved quest list and date in place before Start compares the date.
		Load();
	}

	void Start()
	{
		// 일일퀘스트 가져옴
		int yourimaDay = GDateTime.Now.GetYourMonthDay();
		// An earlier stored day replaces the whole list, losing its progress; an equal or later
		// day keeps it.
		if (questDate < yourimaDay)
		{
			ResetDailyQuest();
		}
	}

	// 미션매니져가 위드인이지만 모든걸 가지고 있는 상태는 아님... 자주사용하는 미션만 가지고 있음 
	void OnApplicationQuit()
	{
		if (isChange)
		{
			Save();
			GSaveManager.Sync();
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
		// Unlike quit, losing focus saves whether or not isChange is set.
		if (!hasFocus)
		{
			Save();
			GSaveManager.Sync();
		}
	}

	string saveTag
	{
		get
		{
			// The key includes the account key, so each account reads and writes its own quest
			// save.
			return "MissionDatae_" + MonoSingleton<UserDataManager>.i.ACC_UKEY;
		}
	}
	void Load()
	{
		// With no saved key, or a save without questList, the field defaults stay, and Start then
		// resets because the default day is earlier.
		if (GSaveManager.HasKey(saveTag))
		{
			string jsonData = GSaveManager.GetString(saveTag);
			MissionSave load = JsonUtility.FromJson<MissionSave>(jsonData);
			if (load != null && load.questList != null)
			{
				questDate = load.questDate;
				questList = load.questList;
			}
		}
	}

	// 어느 중단점에서만 저장함
	public void Save()
	{
		// Only questDate and questList are written; achievementsList and userLevelList are not
		// part of this save.
		MissionSave save = new MissionSave();
		save.questDate = questDate;
		save.questList = questList;

		string jsonData = JsonUtility.ToJson(save);
		GSaveManager.SetString(saveTag, jsonData);
		isChange = false;
	}

	// 일일퀘스트 리셋
	public void ResetDailyQuest()
	{
		// 기존에 목록을 삭제
		questList.Clear();

		// 모두 데이터목록
		List<MissionData.Data> dataList = MissionData.i.GetDataType(MissionData.MISSION_TYPE.DAILY_QUEST);
		// The copy lets each drawn mission be removed without changing the list that MissionData
		// returned.
		List<MissionData.Data> missionlist = new List<MissionData.Data>(dataList);

		// 몇개를 리스트에서 랜덤으로 추출함
		while (questList.Count < questMax && missionlist.Count > 0)
		{
			// 미션리스트중에서 하나를 집어 옴
			int rand = UnityEngine.Random.Range(0, missionlist.Count);
			// Every pick is removed from the pool, so each mission is drawn at most once per
			// reset.
			MissionData.Data data = missionlist[rand];

			// 지정한 퀘스트는 제거함
			if (data.achievement_index == (int)QUEST_TYPE.USE_LINK_BLOCK_SKILL)
			{
				// USE_LINK_BLOCK_SKILL missions are discarded without taking one of the five
				// slots.
				missionlist.RemoveAt(rand);
				continue;
			}

			// 일일목록에서 하나를 선정함
			missionlist.RemoveAt(rand);

			// 퀘스트 박스 만들고 추가함
			DailyQuestStat quest = new DailyQuestStat();
			quest.key = data.key;
			quest.index = data.achievement_index;
			quest.complete_max = data.mission_count_max;
			// New quests start as NORMAL, with complete_value left at its default.
			quest.result_type = MISSION_RESULT.NORMAL;

			questList.Add(quest);
		}

		// 리셋 데이트
		questDate = GDateTime.Now.GetYourMonthDay();
		// Saves straight away so the new list and date are stored even though isChange was not
		// set.
		Save();
	}

	public bool IS_Reward_Quest()
	{
		// Returns on the first quest already at REWARD. Stage and hero-level quests take their
		// progress from live game state, so they are re-checked here and may switch to REWARD as a
		// side effect of this query.
		for (int i = questList.Count - 1; i > -1; i--)
		{
			DailyQuestStat stat = questList[i];
			if (stat.result_type == MISSION_RESULT.REWARD)
			{
				return true;
			}

			if (stat.result_type == MISSION_RESULT.NORMAL)
			{
				switch ((QUEST_TYPE)stat.index)
				{
				case QUEST_TYPE.STAGE:
				case QUEST_TYPE.HERO_LEVEL:
				case QUEST_TYPE.STAGE_HUMAN:
				case QUEST_TYPE.STAGE_FURRY:
				case QUEST_TYPE.STAGE_UNDEAD:
				case QUEST_TYPE.STAGE_DEMON:
					OnQuestCheck(stat);
					if (stat.result_type == MISSION_RESULT.REWARD)
					{
						return true;
					}
					break;
				}
			}
		}
		return false;
	}

	// 보상을 수령하였을 경우 호출되어짐
	public void SetDailyQuestComplete( int reward_id )
	{
		// Looks the quest up by its QUEST_TYPE index, not by key, and takes the first match; the
		// list is saved even when nothing matches.
		DailyQuestStat stat = questList.Find(I => I.index == reward_id);
		if (stat != null)
		{
			stat.result_type = MISSION_RESULT.COMPLETE;
		}

		Save();
	}


	// 일일 퀘스트 (일일과 업적 모두 동일함)
	// 인덱스로 검색후 해당 퀘스트 정보의 진행 카운택를 증가 시킴
	public void AddEnemyDeath()
	{
		// The Add* methods below share one pattern: do nothing when today's list has no quest of
		// that type, otherwise raise the counter, mark the list dirty and re-check completion.
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.KILL_MONSTER);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;

		isChange = true;
		OnQuestCheck(stat);
	}
	public void AddEnemySkyDeath()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.KILL_SKY_MONSTER);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}
	public void AddEnemyGroundDeath()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.KILL_GROUND_MONSTER);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}
	public void AddEnemyBossDeath()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.KILL_BOSS_MONSTER);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddUserLevelUp()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.USER_LEVEL);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddHeroUpgrade()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.HERO_UPGRADE);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddDungeonComplete()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.DUNGEON);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddPvPEnter()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.PVP);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddPvPWin()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.PVP_WIN);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddTowerEnter()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.TOWER);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddTowerComplete()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.TOWER_WIN);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddMaterial(MATERIAL_TYPE type, double value)
	{
		// Maps material types onto consecutive quest types: a MATERIAL_TYPE value of 4 gives 18
		// (GET_CLOTH), 5 gives 19 (GET_LEATHER), and 7 gives 21 (GET_PARTS).
		int id = (int)QUEST_TYPE.GET_CLOTH + ((int)type - 4);
		DailyQuestStat stat = questList.Find(I => I.index == id);
		if (stat == null)
		{
			return;
		}

		// Unlike the other counters, this adds the whole gathered amount, not 1.
		stat.complete_value += value;
		isChange = true;
		OnQuestCheck(stat);
	}
	public void AddSkillClick()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.USE_BLOCK_SKILL);
		if (stat == null)
		{
			return;
		}

		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddSkillClickRink()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.USE_LINK_BLOCK_SKILL);
		if (stat == null)
		{
			return;
		}
		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddSkillClickRink2()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.USE_LINK_BLOCK_SKILL_2);
		if (stat == null)
		{
			return;
		}
		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}
	public void AddSkillClickRink3()
	{
		DailyQuestStat stat = questList.Find(I => I.index == (int)QUEST_TYPE.USE_LINK_BLOCK_SKILL_3);
		if (stat == null)
		{
			return;
		}
		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddSkillClickRink2( SkillData.SKILL_TYPE type )
	{
		// A skill type not listed below leaves index at 0, which no QUEST_TYPE member uses, so no
		// quest of this file's types is found.
		int index = 0;
		switch ( type ) {
		case SkillData.SKILL_TYPE.ARRAY: index = (int)QUEST_TYPE.USE_ARROW_BLOCK_SKILL_2; break;
		case SkillData.SKILL_TYPE.HEAL:  index = (int)QUEST_TYPE.USE_HEAL_BLOCK_SKILL_2; break;
		case SkillData.SKILL_TYPE.SHIELD:  index = (int)QUEST_TYPE.USE_SHIELD_BLOCK_SKILL_2; break;
		case SkillData.SKILL_TYPE.STONE:  index = (int)QUEST_TYPE.USE_STONE_BLOCK_SKILL_2; break;
		case SkillData.SKILL_TYPE.BOLT:  index = (int)QUEST_TYPE.USE_BOLT_BLOCK_SKILL_2; break;
		}

		DailyQuestStat stat = questList.Find(I => I.index == index);
		if (stat == null)
		{
			return;
		}
		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void AddSkillClickRink3( SkillData.SKILL_TYPE type )
	{
		int index = 0;
		switch ( type ) {
		case SkillData.SKILL_TYPE.ARRAY: index = (int)QUEST_TYPE.USE_ARROW_BLOCK_SKILL_3; break;
		case SkillData.SKILL_TYPE.HEAL:  index = (int)QUEST_TYPE.USE_HEAL_BLOCK_SKILL_3; break;
		case SkillData.SKILL_TYPE.SHIELD:  index = (int)QUEST_TYPE.USE_SHIELD_BLOCK_SKILL_3; break;
		case SkillData.SKILL_TYPE.STONE:  index = (int)QUEST_TYPE.USE_STONE_BLOCK_SKILL_3; break;
		case SkillData.SKILL_TYPE.BOLT:  index = (int)QUEST_TYPE.USE_BOLT_BLOCK_SKILL_3; break;
		}

		DailyQuestStat stat = questList.Find(I => I.index == index);
		if (stat == null)
		{
			return;
		}
		stat.complete_value += 1;
		isChange = true;
		OnQuestCheck(stat);
	}

	public void OnQuestCheck( DailyQuestStat stat )
	{
		// COMPLETE means the reward was already claimed, so that state is final and the quest is
		// no longer updated.
		if (stat.result_type == MISSION_RESULT.COMPLETE)
		{
			return;
		}

		switch ((QUEST_TYPE)stat.index)
		{
		case QUEST_TYPE.STAGE:
			// Stage quests copy the current stage rather than counting events, so progress never
			// falls behind the player's real stage.
			stat.complete_value = (int)MonoSingleton<UserDataManager>.i.stage;
			if ((int)MonoSingleton<UserDataManager>.i.stage >= stat.complete_max)
			{
				stat.result_type = MISSION_RESULT.REWARD;
			}
			break;
		case QUEST_TYPE.HERO_LEVEL:
			stat.complete_value = MonoSingleton<HeroManager>.i.heroMaxLevel;
			if (MonoSingleton<HeroManager>.i.heroMaxLevel >= stat.complete_max)
			{
				stat.result_type = MISSION_RESULT.REWARD;
			}
			break;
		case QUEST_TYPE.STAGE_HUMAN:
			// Tribe stage quests only advance while the player's current tribe matches; otherwise
			// progress stays where it was.
			if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.HUMAN)
			{
				stat.complete_value = (int)MonoSingleton<UserDataManager>.i.stage;
				if ((int)MonoSingleton<UserDataManager>.i.stage >= stat.complete_max)
				{
					stat.result_type = MISSION_RESULT.REWARD;
				}
			}
			break;
		case QUEST_TYPE.STAGE_FURRY:
			if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.FURRY)
			{
				stat.complete_value = (int)MonoSingleton<UserDataManager>.i.stage;
				if ((int)MonoSingleton<UserDataManager>.i.stage >= stat.complete_max)
				{
					stat.result_type = MISSION_RESULT.REWARD;
				}
			}
			break;
		case QUEST_TYPE.STAGE_UNDEAD:
			if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.UNDEAD)
			{
				stat.complete_value = (int)MonoSingleton<UserDataManager>.i.stage;
				if ((int)MonoSingleton<UserDataManager>.i.stage >= stat.complete_max)
				{
					stat.result_type = MISSION_RESULT.REWARD;
				}
			}
			break;
		case QUEST_TYPE.STAGE_DEMON:
			if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.DEMON)
			{
				stat.complete_value = (int)MonoSingleton<UserDataManager>.i.stage;
				if ((int)MonoSingleton<UserDataManager>.i.stage >= stat.complete_max)
				{
					stat.result_type = MISSION_RESULT.REWARD;
				}
			}
			break;
		default:
			// Counter quests: with complete_max 30, the thirtieth AddEnemyDeath call raises
			// complete_value from 29 to 30 and sets REWARD.
			if (stat.complete_value >= stat.complete_max)
			{
				stat.result_type = MISSION_RESULT.REWARD;
			}
			break;
		}
	}


	public void SetAchieveComplete( int type, int key )
	{
		// Type 1 selects userLevelList; any other value selects achievementsList.
		List<AchievementsStat> list = (type == 1) ? userLevelList : achievementsList;

		// 해당 보상 줬다고 표시
		AchievementsStat stat = list.Find(I => I.key == key);
		if (stat == null)
		{
			// 데이터가 없으나 지급은 함..  . 다른데서 처리가능성이 있으니 그냥 넣어줌
			stat = new AchievementsStat();
			stat.key = key;
			list.Add(stat);
		}

		stat.reward = true;
	}

	public void SetAchievements(int type, string ACHIEVE_STATUS_INFO)
	{
		// Strings shorter than two characters return at once and leave the current list unchanged.
		if (string.IsNullOrEmpty(ACHIEVE_STATUS_INFO) || ACHIEVE_STATUS_INFO.Length < 2)
		{
			return;
		}

		List<AchievementsStat> list = (type == 1) ? userLevelList : achievementsList;

		// 남은 목록을 삭제함
		list.Clear();

		// 스트링을 분해하여 리스트로 만듬
		string[] stringArray = ACHIEVE_STATUS_INFO.Split('|');
		for (int i = 0; i < stringArray.Length; i++)
		{
			// 만약 신규 생성이라면 넘어감
			string[] param = stringArray[i].Split(',');
			// Entries with fewer than two fields are skipped; fields after the second are ignored.
			if (param.Length < 2)
			{
				continue;
			}

			AchievementsStat stat = new AchievementsStat();
			// int.Parse throws on a non-numeric field, which leaves the list only partly rebuilt.
			stat.key = int.Parse(param[0]);
			stat.reward = int.Parse(param[1]) > 0;

			list.Add(stat);
		}
	}	
}
