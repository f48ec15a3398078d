/*
 * Assigns numeric codes to achievements, leaderboards and tutorial steps. Achievement codes count
 * up from 1, and leaderboard and tutorial codes start from 10000 onward.
 */
using UnityEngine;

public enum ACHIEVE_CODE
{
    /// <summary>
    /// Later members count up by one from here, so inserting one shifts every later value; WING_100
    /// is 10 and PVP_WIN_200 is 47.
    /// </summary>
    STAGE_50 = 1,
    STAGE_100,
    STAGE_300,
    STAGE_500,
    STAGE_1000,
    STAGE_5000,
    STAGE_10000,
    STAGE_20000,
    STAGE_40000,
    WING_100, //10
    WING_300,
    WING_500,
    WING_1000,
    WING_5000,
    WING_10000,
    WING_30000,
    WING_100000,
    WING_5000000,
    WING_10000000,
    HERO_GET_1, //20
    HERO_GET_5,
    HERO_GET_10,
    HERO_GET_20,
    HERO_GET_40,
    RELIC_BUY_1,
    RELIC_BUY_5,
    RELIC_BUY_10,
    RELIC_BUY_20,
    RELIC_BUY_40,
    HERO_GRADE_UP_1, //30
    HERO_GRADE_UP_10,
    HERO_GRADE_UP_20,
    HERO_GRADE_UP_30,
    HERO_GRADE_UP_40,
    HERO_GRADE_UP_50,
    HERO_GRADE_UP_100,
    HERO_GRADE_UP_200,
    HERO_GRADE_UP_500,
    FIVER_5,
    FIVER_10, //40
    FIVER_30,
    FIVER_100,
    PVP_WIN_10,
    PVP_WIN_20,
    PVP_WIN_50,
    PVP_WIN_100,
    PVP_WIN_200,

    /// <summary>
    /// Restarts at 10001, so LEADER_BOARD_PVP_WIN is 10003.
    /// </summary>
    LEADER_BOARD_STAGE = 10001,
    LEADER_BOARD_STAGE_Add,
    LEADER_BOARD_PVP_WIN,
}

public enum ACHI_ID
{
    TUTO_BLOCK_SKILL = 10000,
    TUTO_QUEST_OPEN,
    TUTO_HERO_MENU,
    TUTO_DUNGEON,
    TUTO_RELIC,
    TUTO_PVP,
    TUTO_SHOP,
    END,
}
