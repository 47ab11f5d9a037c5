/*
 * Tracks player mission progress as static state over UserData.GameData. Game events (stage tries
 * and clears, season changes, class, weapon, pet and treasure changes) update counters, then mark
 * matching daily, weekly or continuing missions complete once a requirement from the
 * DataReader.Instance tables is met. Each mission record has Complete and Receive flags, and a
 * mission is only marked complete while both are false. CheckDateChange clears the daily and
 * weekly counters and flags when the local calendar date moves on; OnGameStarted runs it first,
 * then re-evaluates the continuing groups from saved values. Progress is also reported to
 * GPSManager achievements and leaderboards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static-only holder; its methods share state only through UserData.GameData and the private
/// last-check time, so game data and DataReader.Instance tables must be loaded before the mission
/// methods run.
/// </summary>
public class MissionManager
{
    /// <summary>
    /// Time of the last date check, kept in UTC after each CheckDateChange call; it stays
    /// DateTime.MinValue until the first call seeds it from the saved GameData.rPrevDate.
    /// </summary>
    public static DateTime rPrevCheckDate { get { return m_rPrevCheckDate; } }
    private static DateTime m_rPrevCheckDate = DateTime.MinValue;

    /// <summary>
    /// Threshold in days used by OnChangeSeason. A finished season counts toward
    /// GameData.iSeasonOverDays only when its day count is at least this value: with 500, a 620-day
    /// season counts and a 499-day one does not. The GameData field of the same name is a counter,
    /// not this threshold.
    /// </summary>
    protected static int s_iSeasonOverDays = 500;
    public static int iSeasonOverDays { get { return s_iSeasonOverDays; } }

    /// <summary>
    /// Backing field for the lazily built map from a CostumeType value, cast to int, to the
    /// MissionContinueDic group that OnChangeTreasure checks; null until first read.
    /// </summary>
    private static Dictionary<int, int> m_aTreasureMissionKey = null;
    /// <summary>
    /// Built once on first access and reused afterwards, with groups 8 to 18 in the order of the
    /// entries. Dictionary.Add throws on a duplicate key, so each listed CostumeType must cast to a
    /// distinct int.
    /// </summary>
    public static Dictionary<int, int> aTreasureMissionKey
    {
        get
        {
            if (m_aTreasureMissionKey == null)
            {
                m_aTreasureMissionKey = new Dictionary<int, int>();
                m_aTreasureMissionKey.Add((int)CostumeType.Hair, 8);
                m_aTreasureMissionKey.Add((int)CostumeType.TOP, 9);
                m_aTreasureMissionKey.Add((int)CostumeType.Bottom, 10);
                m_aTreasureMissionKey.Add((int)CostumeType.Shoes, 11);
                m_aTreasureMissionKey.Add((int)CostumeType.Cap, 12);
                m_aTreasureMissionKey.Add((int)CostumeType.Glasses, 13);
                m_aTreasureMissionKey.Add((int)CostumeType.Necklace, 14);
                m_aTreasureMissionKey.Add((int)CostumeType.Effect, 15);
                m_aTreasureMissionKey.Add((int)CostumeType.Background, 16);
                m_aTreasureMissionKey.Add((int)CostumeType.Back, 17);
                m_aTreasureMissionKey.Add((int)CostumeType.Weapon, 18);
            }

            return m_aTreasureMissionKey;
        }
    }

    /// <summary>
    /// Compares today's local calendar date with the date of the last check and resets day-scoped
    /// data after a day change and week-scoped data after a week change, then refreshes open
    /// mission popups and reports achievements. Calls on the same local day after the first one
    /// change nothing.
    /// </summary>
    public static void CheckDateChange()
    {
        bool bIsChangedDay = false;
        bool bIsChangedWeek = false;

        // Ticks is 0 only for DateTime.MinValue, so this seeds the check time from saved data once
        // per run; later calls use the value stored below.
        if (m_rPrevCheckDate.Ticks <= 0)
        {
            m_rPrevCheckDate = UserData.GameData.rPrevDate.ToLocalTime();
        }

        // Both sides are truncated to local midnight, so the difference is in whole calendar days:
        // a check at 23:50 followed by one at 00:10 gives one day, and two checks on the same date
        // give zero.
        DateTime rPrevDate = m_rPrevCheckDate.ToLocalTime().Date;
        TimeSpan tDiff = DateTime.Now.Date - rPrevDate;
        // The new check time is stored before the early return, so a zero or negative difference
        // still moves the reference point forward.
        m_rPrevCheckDate = DateTime.Now.ToUniversalTime();

        // Same day, or a clock set back: nothing is reset, and the achievement reports at the end
        // are skipped as well.
        if (tDiff.Ticks <= 0) return;

        // Since both dates are midnights, any positive difference is at least one whole day, so a
        // day change is flagged whenever this point is reached.
        if(tDiff.TotalDays >= 1)
        {
            bIsChangedDay = true;

            // Seven or more days always crosses a week, whatever weekday the last check fell on.
            if(tDiff.TotalDays >= 7)
            {
                bIsChangedWeek = true;
            }
        }

        // For gaps under seven days, the week flag comes from CheckChangeWeekFrom on the previous
        // check date, so a two-day gap can still reset the week.
        if(bIsChangedWeek == false)
        {
            bIsChangedWeek = DateTime.Now.CheckChangeWeekFrom(rPrevDate);
        }

        if(bIsChangedDay)
        {
            // Clears the daily free-gain count and tells ItemList, when an instance exists, so its
            // display matches the new limit state.
            UserData.GameData.iFreeGainCount = 0;

            if(ItemList.Instance)
            {
                ItemList.Instance.OnChangeFreeGainLimitState();
            }

            // Zeroes the per-day season counter that OnChangeSeason compares against daily season
            // missions.
            UserData.GameData.iSeasonPerDay = 0;

            if(UserData.GameData.StageClearDay != null)
            {
                // The keys are copied to a list first, so the dictionary is not written to while
                // its Keys collection is being enumerated. Keys stay in place and only their
                // counts become 0.
                List<TvState> aKeys = new List<TvState>();

                foreach (TvState eKey in UserData.GameData.StageClearDay.Keys)
                {
                    aKeys.Add(eKey);
                }

                for (int n = 0; n < aKeys.Count; ++n)
                {
                    UserData.GameData.StageClearDay[aKeys[n]] = 0;
                }
            }


            if (UserData.GameData.StageTryDay != null)
            {
                List<TvState> aKeys = new List<TvState>();

                foreach (TvState eKey in UserData.GameData.StageTryDay.Keys)
                {
                    aKeys.Add(eKey);
                }

                for (int n = 0; n < aKeys.Count; ++n)
                {
                    UserData.GameData.StageTryDay[aKeys[n]] = 0;
                }
            }

            // Clearing both Complete and Receive makes every daily mission earnable and
            // collectable again for the new day; null entries are skipped.
            if (UserData.GameData.UserMissionDay != null)
            {
                UserData.UserMission rData;
                for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n)
                {
                    rData = UserData.GameData.UserMissionDay[n];

                    if (rData != null)
                    {
                        rData.Complete = false;
                        rData.Receive = false;
                    }
                }
            }
        }

        // Same reset as the daily branch, applied to the weekly season counter, the weekly clear
        // and try counts, and the weekly mission flags.
        if(bIsChangedWeek)
        {
            UserData.GameData.iSeasonPerWeek = 0;

            if(UserData.GameData.StageClearWeek != null)
            {
                List<TvState> aKeys = new List<TvState>();

                foreach(TvState eKey in UserData.GameData.StageClearWeek.Keys)
                {
                    aKeys.Add(eKey);
                }

                for(int n=0; n<aKeys.Count; ++n)
                {
                    UserData.GameData.StageClearWeek[aKeys[n]] = 0;
                }
            }

            if (UserData.GameData.StageTryWeek != null)
            {
                List<TvState> aKeys = new List<TvState>();

                foreach (TvState eKey in UserData.GameData.StageTryWeek.Keys)
                {
                    aKeys.Add(eKey);
                }

                for (int n = 0; n < aKeys.Count; ++n)
                {
                    UserData.GameData.StageTryWeek[aKeys[n]] = 0;
                }
            }

            if (UserData.GameData.UserMissionWeek != null)
            {
                UserData.UserMission rData;

                for (int n = 0; n < UserData.GameData.UserMissionWeek.Count; ++n )
                {
                    rData = UserData.GameData.UserMissionWeek[n];

                    if(rData != null)
                    {
                        rData.Complete = false;
                        rData.Receive = false;
                    }
                }
            }

            // The weekly login array has one slot per DayOfWeek value; it is created if missing
            // and then cleared, so logins are counted afresh from the new week.
            if (UserData.GameData.aLoginCheckWeek == null)
            {
                UserData.GameData.aLoginCheckWeek = new bool[7];
            }

            for(int n=0; n<UserData.GameData.aLoginCheckWeek.Length; ++n)
            {
                UserData.GameData.aLoginCheckWeek[n] = false;
            }
        }


        // Popups are told to reload only when something was reset and only if an instance exists.
        if(bIsChangedDay || bIsChangedWeek)
        {
            if(MissionPopup.Instance)
            {
                MissionPopup.Instance.OnUpdteMissionData();
            }

            if(MissionTabPopup.Instance)
            {
                MissionTabPopup.Instance.OnUpdteMissionData();
            }
        }

        // Reached on every call that passes the early return, even when only the week check ran
        // and found no change.
        CheckSocialAchievementStage(UserData.GameData.UserHighDays);
        CheckSocialAchievementSeason(UserData.GameData.UserSeasonCount);
        CheckSocialAchievementUserClass(UserData.GameData.Class);
    }

    /// <summary>
    /// Adds iAddAmount to the try counts for eTvState in the continuing, day and week dictionaries,
    /// creating a missing dictionary or entry with iAddAmount as its first value. It then checks
    /// daily and weekly try missions for that state. Example: with a daily requirement of 5 and
    /// StageTryDay[MainTv] at 4, a call with 1 raises it to 5 and marks the matching daily mission
    /// complete.
    /// </summary>
    public static void AddStageTryCount(TvState eTvState, int iAddAmount)
    {
        if (UserData.GameData.StageTryContinue == null)
        {
            UserData.GameData.StageTryContinue = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageTryContinue.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageTryContinue.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageTryContinue[eTvState] += iAddAmount;
        }

        if (UserData.GameData.StageTryDay == null)
        {
            UserData.GameData.StageTryDay = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageTryDay.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageTryDay.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageTryDay[eTvState] += iAddAmount;
        }

        if (UserData.GameData.StageTryWeek == null)
        {
            UserData.GameData.StageTryWeek = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageTryWeek.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageTryWeek.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageTryWeek[eTvState] += iAddAmount;
        }

        // Each state's daily try missions sit in a fixed MissionDayDic group: MainTv in 1,
        // SpecialTv in 2, TowerTv in 4. These groups are read without a ContainsKey guard, so a
        // missing group throws KeyNotFoundException. StageTryDay[eTvState] is always present here
        // because it was added just above.
        if (eTvState == TvState.MainTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n )
            {
                // Missions whose index is not in the group are skipped, so one loop over all daily
                // missions acts only on this group. Missions already received or complete are left
                // unchanged.
                if(DataReader.Instance.MissionDayDic[1].ContainsKey(UserData.GameData.UserMissionDay[n].Index) &&
                    DataReader.Instance.MissionDayDic[1][UserData.GameData.UserMissionDay[n].Index].Requirements <= UserData.GameData.StageTryDay[eTvState] &&
                    UserData.GameData.UserMissionDay[n].Receive == false &&
                    UserData.GameData.UserMissionDay[n].Complete == false)
                {
                    UserData.GameData.UserMissionDay[n].Complete = true;
                }
            }
        }

        if (eTvState == TvState.SpecialTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n)
            {
                if (DataReader.Instance.MissionDayDic[2].ContainsKey(UserData.GameData.UserMissionDay[n].Index) &&
                    DataReader.Instance.MissionDayDic[2][UserData.GameData.UserMissionDay[n].Index].Requirements <= UserData.GameData.StageTryDay[eTvState] &&
                    UserData.GameData.UserMissionDay[n].Receive == false &&
                    UserData.GameData.UserMissionDay[n].Complete == false)
                {
                    UserData.GameData.UserMissionDay[n].Complete = true;
                }
            }
        }

        if(eTvState == TvState.RaidTv)
        {

        }

        if(eTvState == TvState.TowerTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n)
            {
                if (DataReader.Instance.MissionDayDic[4].ContainsKey(UserData.GameData.UserMissionDay[n].Index) &&
                    DataReader.Instance.MissionDayDic[4][UserData.GameData.UserMissionDay[n].Index].Requirements <= UserData.GameData.StageTryDay[eTvState] &&
                    UserData.GameData.UserMissionDay[n].Receive == false &&
                    UserData.GameData.UserMissionDay[n].Complete == false)
                {
                    UserData.GameData.UserMissionDay[n].Complete = true;
                }
            }
        }

        if (eTvState == TvState.MainTv)
        {

        }

        // Weekly try missions use MissionWeekDic group 3 for SpecialTv and group 5 for TowerTv,
        // compared with the weekly try count.
        if (eTvState == TvState.SpecialTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionWeek.Count; ++n)
            {
                if (DataReader.Instance.MissionWeekDic[3].ContainsKey(UserData.GameData.UserMissionWeek[n].Index) &&
                    DataReader.Instance.MissionWeekDic[3][UserData.GameData.UserMissionWeek[n].Index].Requirements <= UserData.GameData.StageTryWeek[eTvState] &&
                    UserData.GameData.UserMissionWeek[n].Receive == false &&
                    UserData.GameData.UserMissionWeek[n].Complete == false)
                {
                    UserData.GameData.UserMissionWeek[n].Complete = true;
                }
            }
        }

        if(eTvState == TvState.RaidTv)
        {

        }

        if (eTvState == TvState.TowerTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionWeek.Count; ++n)
            {
                if (DataReader.Instance.MissionWeekDic[5].ContainsKey(UserData.GameData.UserMissionWeek[n].Index) &&
                    DataReader.Instance.MissionWeekDic[5][UserData.GameData.UserMissionWeek[n].Index].Requirements <= UserData.GameData.StageTryWeek[eTvState] &&
                    UserData.GameData.UserMissionWeek[n].Receive == false &&
                    UserData.GameData.UserMissionWeek[n].Complete == false)
                {
                    UserData.GameData.UserMissionWeek[n].Complete = true;
                }
            }
        }

        if (eTvState == TvState.MainTv)
        {

        }

        if (eTvState == TvState.SpecialTv)
        {

        }

        if (eTvState == TvState.TowerTv)
        {

        }

        if(eTvState == TvState.RaidTv)
        {

        }

        
    }

    /// <summary>
    /// Adds iAddAmount to the clear counts for eTvState in the continuing, day and week
    /// dictionaries, creating any missing dictionary or entry. It then checks daily, weekly and
    /// continuing clear missions and, for SpecialTv and RaidTv, reports the continuing count to a
    /// leaderboard. A call with 0 changes no count but still runs every check.
    /// </summary>
    public static void AddStageClearCount(TvState eTvState, int iAddAmount)
    {
        if (UserData.GameData.StageClearContinue == null)
        {
            UserData.GameData.StageClearContinue = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageClearContinue.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageClearContinue.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageClearContinue[eTvState] += iAddAmount;
        }

        if (UserData.GameData.StageClearDay == null)
        {
            UserData.GameData.StageClearDay = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageClearDay.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageClearDay.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageClearDay[eTvState] += iAddAmount;
        }

        if (UserData.GameData.StageClearWeek == null)
        {
            UserData.GameData.StageClearWeek = new Dictionary<TvState, int>();
        }

        if (UserData.GameData.StageClearWeek.ContainsKey(eTvState) == false)
        {
            UserData.GameData.StageClearWeek.Add(eTvState, iAddAmount);
        }
        else
        {
            UserData.GameData.StageClearWeek[eTvState] += iAddAmount;
        }

        if (eTvState == TvState.MainTv)
        {

        }

        if (eTvState == TvState.SpecialTv)
        {

        }

        // RaidTv daily clear missions live in MissionDayDic group 3 and are compared with today's
        // raid clear count.
        if(eTvState == TvState.RaidTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n)
            {
                if (DataReader.Instance.MissionDayDic[3].ContainsKey(UserData.GameData.UserMissionDay[n].Index) &&
                    DataReader.Instance.MissionDayDic[3][UserData.GameData.UserMissionDay[n].Index].Requirements <= UserData.GameData.StageClearDay[eTvState] &&
                    UserData.GameData.UserMissionDay[n].Receive == false &&
                    UserData.GameData.UserMissionDay[n].Complete == false)
                {
                    UserData.GameData.UserMissionDay[n].Complete = true;
                }
            }
        }

        if (eTvState == TvState.TowerTv)
        {
        }

        

        if (eTvState == TvState.MainTv)
        {

        }

        if (eTvState == TvState.SpecialTv)
        {

        }

        // RaidTv weekly clear missions use MissionWeekDic group 4, compared with this week's raid
        // clear count.
        if(eTvState == TvState.RaidTv)
        {
            for(int n=0; n<UserData.GameData.UserMissionWeek.Count; ++n)
            {
                if (DataReader.Instance.MissionWeekDic[4].ContainsKey(UserData.GameData.UserMissionWeek[n].Index) &&
                    DataReader.Instance.MissionWeekDic[4][UserData.GameData.UserMissionWeek[n].Index].Requirements <= UserData.GameData.StageClearWeek[eTvState] &&
                    UserData.GameData.UserMissionWeek[n].Receive == false &&
                    UserData.GameData.UserMissionWeek[n].Complete == false)
                {
                    UserData.GameData.UserMissionWeek[n].Complete = true;
                }
            }
        }

        if (eTvState == TvState.TowerTv)
        {
        }

        if (eTvState == TvState.MainTv)
        {

        }

        // SpecialTv continuing missions in group 3 complete when their requirement is below the
        // continuing clear count; otherwise both flags are cleared. With a requirement of 10, a
        // count of 15 completes the mission and a count of 3 clears it.
        if (eTvState == TvState.SpecialTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[3].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if(DataReader.Instance.MissionContinueDic[3][UserData.GameData.UserMissionContinue[n].Index].Requirements < UserData.GameData.StageClearContinue[eTvState])
                    {
                        if(UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        // Clearing Receive as well means a mission already collected becomes open
                        // again, and can be completed and collected again once the count passes
                        // its requirement.
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                }
            }

            // The continuing SpecialTv clear count is reported after the mission check; the entry
            // exists because it was added at the top of this method.
            CheckSocialLeaderboardSpecialStage(UserData.GameData.StageClearContinue[eTvState]);
        }

        if (eTvState == TvState.TowerTv)
        {

        }

        // RaidTv continuing missions use MissionContinueDic group 7 with the same
        // complete-or-clear rule, here with the requirement met when it is at most the count.
        if(eTvState == TvState.RaidTv)
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[7].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if (DataReader.Instance.MissionContinueDic[7][UserData.GameData.UserMissionContinue[n].Index].Requirements <= UserData.GameData.StageClearContinue[eTvState])
                    {
                        if (UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                }
            }

            CheckSocialLeaderboardRaidStage(UserData.GameData.StageClearContinue[eTvState]);
        }
    }

    /// <summary>
    /// Start-of-session pass. It applies any date reset first, records today's login, then
    /// re-evaluates the weekly login group and the continuing groups from saved state. Pet,
    /// treasure and stage missions therefore reflect loaded data without waiting for a new event.
    /// </summary>
    public static void OnGameStarted()
    {
        CheckDateChange();

        // Seeds the over-threshold season counter from the season count when it is not yet
        // positive: a UserSeasonCount of 12 gives 11.
        if(UserData.GameData.iSeasonOverDays <= 0)
        {
            UserData.GameData.iSeasonOverDays = UserData.GameData.UserSeasonCount - 1;
        }

        if(UserData.GameData.aLoginCheckWeek == null)
        {
            UserData.GameData.aLoginCheckWeek = new bool[7];
        }

        // DayOfWeek runs from Sunday at 0 to Saturday at 6, matching the seven slots, so logging
        // in twice on one day still sets a single slot.
        UserData.GameData.aLoginCheckWeek[ (int)DateTime.Now.DayOfWeek ] = true;

        // Counts the days logged in this week, including today because the slot was set just
        // above; this gives the same result as LogInWeekCount.
        int iLogInCount = 0;

        for(int n=0; n<UserData.GameData.aLoginCheckWeek.Length; ++n)
        {
            if(UserData.GameData.aLoginCheckWeek[n])
            {
                ++iLogInCount;
            }
        }

        // Weekly login missions are in MissionWeekDic group 1. Logins on Monday, Tuesday and
        // Wednesday give 3, which completes a mission requiring 3.
        for(int n=0; n < UserData.GameData.UserMissionWeek.Count; ++n)
        {
            if (DataReader.Instance.MissionWeekDic[1].ContainsKey(UserData.GameData.UserMissionWeek[n].Index))
            {
                if(DataReader.Instance.MissionWeekDic[1][UserData.GameData.UserMissionWeek[n].Index].Requirements <= iLogInCount &&
                    UserData.GameData.UserMissionWeek[n].Receive == false && UserData.GameData.UserMissionWeek[n].Complete == false)
                {
                    UserData.GameData.UserMissionWeek[n].Complete = true;
                }
            }
        }

        // Passing false skips the weekly class-change group, so loading the game does not count as
        // a class change; the continuing class missions and social reports still run.
        OnChangeUserClass(UserData.GameData.Class, false);
        // The weapon's iOpenClass comes from WeaponDataDic via the current weapon index, which
        // must exist there or the lookup throws.
        OnChangeWeapone(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].iOpenClass, false);
        OnChangePetStatus();
        // Stage missions are re-checked from stored progress, and adding 0 clears creates any
        // missing entries as zero and re-runs the SpecialTv and RaidTv checks and leaderboard
        // reports.
        OnChangeStage(TvState.MainTv, UserData.GameData.UserTotalDays);
        OnChangeStage(TvState.TowerTv, UserData.GameData.rTowerClear.iStage + 1);
        AddStageClearCount(TvState.SpecialTv, 0);
        AddStageClearCount(TvState.RaidTv, 0);
        //보물갯수
        for (int n = 0; n < UserData.GameData.UserTreasureInfo.Count; ++n)
        {
            // Each treasure slot index is passed in turn; indexes with no entry in
            // aTreasureMissionKey return at once inside OnChangeTreasure.
            OnChangeTreasure(n);
        }
    }

    /// <summary>
    /// Re-evaluates continuing stage missions from stored progress. MainTv uses group 1 against
    /// GameData.UserHighDays, and TowerTv uses group 4 against rTowerClear.iStage, then reports
    /// that stage to the tower leaderboard. Missions whose requirement is no longer met have both
    /// flags cleared.
    /// </summary>
    public static void OnChangeStage(TvState eTvState, int iNewStage)
    {
        if(eTvState == TvState.MainTv)
        {
            for(int n=0; n<UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if(DataReader.Instance.MissionContinueDic[1].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if(DataReader.Instance.MissionContinueDic[1][UserData.GameData.UserMissionContinue[n].Index].Requirements < UserData.GameData.UserHighDays)
                    {
                        if(UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                    
                }
            }
        }

        if(eTvState == TvState.SpecialTv)
        {

        }

        if(eTvState == TvState.TowerTv)
        {
            for(int n = 0; n<UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if(DataReader.Instance.MissionContinueDic[4].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if(DataReader.Instance.MissionContinueDic[4][UserData.GameData.UserMissionContinue[n].Index].Requirements <= UserData.GameData.rTowerClear.iStage)
                    {
                        if (UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                }
            }

            CheckSocialLeaderboardTowerStage(UserData.GameData.rTowerClear.iStage);
        }

        if(eTvState == TvState.RaidTv)
        {

        }
    }

    /// <summary>
    /// Called when a season ends. It raises the per-day and per-week season counters (reset by
    /// CheckDateChange), counts the season as over-threshold when it lasted long enough, checks the
    /// day, week and continuing season groups, and reports stage and season progress.
    /// </summary>
    public static void OnChangeSeason(int iSeasonNo, int iPrevSeaonDays)
    {
        ++UserData.GameData.iSeasonPerDay;
        ++UserData.GameData.iSeasonPerWeek;

        // Example: with the 500-day threshold, iPrevSeaonDays of 500 counts and 499 does not.
        if(iPrevSeaonDays >= iSeasonOverDays)
        {
            ++UserData.GameData.iSeasonOverDays;
        }

        

        //Day Season
        if(DataReader.Instance.MissionDayDic.ContainsKey(5))
        {
            // Daily season missions are in MissionDayDic group 5, checked only when that group
            // exists; with a requirement of 3, the third season ending on the same local day
            // completes the mission.
            for (int n = 0; n < UserData.GameData.UserMissionDay.Count; ++n )
            {
                if(DataReader.Instance.MissionDayDic[5].ContainsKey(UserData.GameData.UserMissionDay[n].Index) &&
                    DataReader.Instance.MissionDayDic[5][UserData.GameData.UserMissionDay[n].Index].Requirements <= UserData.GameData.iSeasonPerDay &&
                    UserData.GameData.UserMissionDay[n].Receive == false &&
                    UserData.GameData.UserMissionDay[n].Complete == false)
                {
                    UserData.GameData.UserMissionDay[n].Complete = true;
                }
            }
        }

        //Week Season
        if(DataReader.Instance.MissionWeekDic.ContainsKey(2))
        {
            // Weekly season missions use MissionWeekDic group 2, compared with the per-week count.
            for (int n = 0; n < UserData.GameData.UserMissionWeek.Count; ++n)
            {
                if (DataReader.Instance.MissionWeekDic[2].ContainsKey(UserData.GameData.UserMissionWeek[n].Index) &&
                    DataReader.Instance.MissionWeekDic[2][UserData.GameData.UserMissionWeek[n].Index].Requirements <= UserData.GameData.iSeasonPerWeek &&
                    UserData.GameData.UserMissionWeek[n].Receive == false &&
                    UserData.GameData.UserMissionWeek[n].Complete == false)
                {
                    UserData.GameData.UserMissionWeek[n].Complete = true;
                }
            }
        }

        //Contiue Season
        if (DataReader.Instance.MissionContinueDic.ContainsKey(2))
        {
            // Continuing season missions use group 2 against GameData.iSeasonOverDays. There is no
            // clearing branch here, so a completed mission stays complete.
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[2].ContainsKey(UserData.GameData.UserMissionContinue[n].Index) &&
                    DataReader.Instance.MissionContinueDic[2][UserData.GameData.UserMissionContinue[n].Index].Requirements <= UserData.GameData.iSeasonOverDays &&
                    UserData.GameData.UserMissionContinue[n].Receive == false && 
                    UserData.GameData.UserMissionContinue[n].Complete == false)
                {
                    UserData.GameData.UserMissionContinue[n].Complete = true;
                }
            }
        }

        // Achievement and leaderboard stage values come from UserHighDays; the season achievement
        // uses the season number passed in.
        CheckSocialAchievementStage(UserData.GameData.UserHighDays);
		CheckSocialLeaderboardNormalStage(UserData.GameData.UserHighDays);
		CheckSocialAchievementSeason(iSeasonNo);
    }

    /// <summary>
    /// Marks every open mission in MissionWeekDic group 6 complete, without comparing any
    /// requirement. Because weekly flags reset on a week change, this can complete each such
    /// mission at most once per week.
    /// </summary>
    public static void OnStartCostumeSetBonusApply(int iSetID)
    {
        if(DataReader.Instance.MissionWeekDic.ContainsKey(6))
        {
            for (int n = 0; n < UserData.GameData.UserMissionWeek.Count; ++n)
            {
                if (DataReader.Instance.MissionWeekDic[6].ContainsKey(UserData.GameData.UserMissionWeek[n].Index))
                {
                    if (UserData.GameData.UserMissionWeek[n].Receive == false && UserData.GameData.UserMissionWeek[n].Complete == false)
                    {
                        UserData.GameData.UserMissionWeek[n].Complete = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reacts to a new player class. With bChanged true, any open mission in MissionWeekDic group 7
    /// is completed without a requirement check. In all cases, continuing group 6 missions whose
    /// requirement is at most the new class are completed, and the class is reported as an
    /// achievement and a leaderboard score.
    /// </summary>
    public static void OnChangeUserClass(int iNewUserClass, bool bChanged = true)
    {
        if(bChanged)
        {
            if(DataReader.Instance.MissionWeekDic.ContainsKey(7))
            {
                for(int n=0; n<UserData.GameData.UserMissionWeek.Count; ++n)
                {
                    if(DataReader.Instance.MissionWeekDic[7].ContainsKey(UserData.GameData.UserMissionWeek[n].Index))
                    {
                        if (UserData.GameData.UserMissionWeek[n].Receive == false && UserData.GameData.UserMissionWeek[n].Complete == false)
                        {
                            UserData.GameData.UserMissionWeek[n].Complete = true;
                        }
                    }
                }
            }
        }


        // The continuing class group has no clearing branch, so a lower class passed later does
        // not reopen a completed mission.
        if (DataReader.Instance.MissionContinueDic.ContainsKey(6))
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if(DataReader.Instance.MissionContinueDic[6].ContainsKey(UserData.GameData.UserMissionContinue[n].Index) &&
                    DataReader.Instance.MissionContinueDic[6][UserData.GameData.UserMissionContinue[n].Index].Requirements <= iNewUserClass &&
                    UserData.GameData.UserMissionContinue[n].Receive == false && 
                    UserData.GameData.UserMissionContinue[n].Complete == false)
                {
                    UserData.GameData.UserMissionContinue[n].Complete = true;
                }
            }
        }

        CheckSocialAchievementUserClass(iNewUserClass);
        CheckSocialLeaderboardUserClass(iNewUserClass);
    }

    /// <summary>
    /// The list is indexed by ID minus one, so pet ID 1 reads element 0; an ID of 0 or beyond the
    /// list throws ArgumentOutOfRangeException. The method returns at once for a pet not yet
    /// bought.
    /// </summary>
    public static void OnChangePetStatus(int iPetID)
    {
        UserData.UserPet rPetData = UserData.GameData.UserPetInfo[iPetID - 1];

        if (!rPetData.PetBuy) 
        { 
            return;
        }

        if (rPetData.PetLevel == 1)
        {

        }

        if (rPetData.PetMax)
        {

        }
    }

    /// <summary>
    /// Compares the owned-pet count from PetList with continuing group 5. Missions are completed
    /// when the count meets the requirement and both flags are cleared when it falls short, so the
    /// result follows the current count rather than its history.
    /// </summary>
    public static void OnChangePetStatus()
    {
        int iPetCount = PetList.HavePetCount();

        if (DataReader.Instance.MissionContinueDic.ContainsKey(5))
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[5].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if (DataReader.Instance.MissionContinueDic[5][UserData.GameData.UserMissionContinue[n].Index].Requirements <= iPetCount)
                    {
                        if (UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as OnChangePetStatus but for MissionContinueDic group 20, using the number of pets
    /// at max level.
    /// </summary>
    public static void OnPetMaxLevel()
    {
        int iPetCount = PetList.HavePetMaxLevelCount();

        if (DataReader.Instance.MissionContinueDic.ContainsKey(20))
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[20].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
                {
                    if (DataReader.Instance.MissionContinueDic[20][UserData.GameData.UserMissionContinue[n].Index].Requirements <= iPetCount)
                    {
                        if (UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                        {
                            UserData.GameData.UserMissionContinue[n].Complete = true;
                        }
                    }
                    else
                    {
                        UserData.GameData.UserMissionContinue[n].Receive = false;
                        UserData.GameData.UserMissionContinue[n].Complete = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a treasure ID through aTreasureMissionKey to a continuing group and compares each
    /// mission's requirement with that treasure's level in UserTreasureInfo. For example, an ID
    /// equal to (int)CostumeType.Cap checks group 12; unmapped IDs return at once.
    /// </summary>
    public static void OnChangeTreasure(int iTreasureID)
    {
        if(MissionManager.aTreasureMissionKey.ContainsKey(iTreasureID) == false)
        {
            return;
        }

        int iIndex = aTreasureMissionKey[iTreasureID];

        for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
        {
            // If the mapped group is not in the table, every mission is skipped, so the call
            // changes nothing.
            if(DataReader.Instance.MissionContinueDic.ContainsKey(iIndex) == false)
            {
                continue;
            }

            if (DataReader.Instance.MissionContinueDic[iIndex].ContainsKey(UserData.GameData.UserMissionContinue[n].Index))
            {
                if (DataReader.Instance.MissionContinueDic[iIndex][UserData.GameData.UserMissionContinue[n].Index].Requirements <= UserData.GameData.UserTreasureInfo[iTreasureID].TreasureLevel)
                {
                    if (UserData.GameData.UserMissionContinue[n].Receive == false && UserData.GameData.UserMissionContinue[n].Complete == false)
                    {
                        UserData.GameData.UserMissionContinue[n].Complete = true;
                    }
                }
                else
                {
                    UserData.GameData.UserMissionContinue[n].Receive = false;
                    UserData.GameData.UserMissionContinue[n].Complete = false;
                }
            }
        }
    }

    /// <summary>
    /// Continuing missions in group 19 complete when the requirement is at most the weapon class;
    /// there is no clearing branch, so completion persists.
    /// </summary>
    public static void OnChangeWeapone(int iWeaponeClass, bool bChanged = true)
    {
        if (DataReader.Instance.MissionContinueDic.ContainsKey(19))
        {
            for (int n = 0; n < UserData.GameData.UserMissionContinue.Count; ++n)
            {
                if (DataReader.Instance.MissionContinueDic[19].ContainsKey(UserData.GameData.UserMissionContinue[n].Index) &&
                    DataReader.Instance.MissionContinueDic[19][UserData.GameData.UserMissionContinue[n].Index].Requirements <= iWeaponeClass &&
                    UserData.GameData.UserMissionContinue[n].Receive == false &&
                    UserData.GameData.UserMissionContinue[n].Complete == false)
                {
                    UserData.GameData.UserMissionContinue[n].Complete = true;
                }
            }
        }
    }

    /// <summary>
    /// Number of weekdays marked as logged in this week, from 0 to 7; the array is created empty
    /// first if missing, so a new user gets 0.
    /// </summary>
    public static int LogInWeekCount()
    {
        if (UserData.GameData.aLoginCheckWeek == null)
        {
            UserData.GameData.aLoginCheckWeek = new bool[7];
        }

        int iLogInCount = 0;

        for (int n = 0; n < UserData.GameData.aLoginCheckWeek.Length; ++n)
        {
            if (UserData.GameData.aLoginCheckWeek[n])
            {
                ++iLogInCount;
            }
        }

        return iLogInCount;
    }

    /// <summary>
    /// Reads the try count for a period and state without side effects, returning 0 when the
    /// dictionary or entry is missing or the period is not one of the three handled.
    /// </summary>
    public static int TryCount(MissionPeriod eType, TvState eTVState)
    {
        int iAmount = 0;

        switch (eType)
        {
            case MissionPeriod.Day:
                {
                    if (UserData.GameData.StageTryDay != null && UserData.GameData.StageTryDay.ContainsKey(eTVState)) iAmount = UserData.GameData.StageTryDay[eTVState];
                }
                break;
            case MissionPeriod.Week:
                {
                    if (UserData.GameData.StageTryWeek != null && UserData.GameData.StageTryWeek.ContainsKey(eTVState)) iAmount = UserData.GameData.StageTryWeek[eTVState];
                }
                break;
            case MissionPeriod.Continue:
                {
                    if (UserData.GameData.StageTryContinue != null && UserData.GameData.StageTryContinue.ContainsKey(eTVState)) iAmount = UserData.GameData.StageTryContinue[eTVState];
                }
                break;
        }

        return iAmount;
    }

    /// <summary>
    /// Same lookup as TryCount over the clear-count dictionaries, also returning 0 for missing
    /// data.
    /// </summary>
    public static int ClearCount(MissionPeriod eType, TvState eTVState)
    {
        int iAmount = 0;

        switch (eType)
        {
            case MissionPeriod.Day:
                {
                    if (UserData.GameData.StageClearDay != null && UserData.GameData.StageClearDay.ContainsKey(eTVState)) iAmount = UserData.GameData.StageClearDay[eTVState];
                }
                break;
            case MissionPeriod.Week:
                {
                    if (UserData.GameData.StageClearWeek != null && UserData.GameData.StageClearWeek.ContainsKey(eTVState)) iAmount = UserData.GameData.StageClearWeek[eTVState];
                }
                break;
            case MissionPeriod.Continue:
                {
                    if (UserData.GameData.StageClearContinue != null && UserData.GameData.StageClearContinue.ContainsKey(eTVState)) iAmount = UserData.GameData.StageClearContinue[eTVState];
                }
                break;
        }

        return iAmount;
    }

    /// <summary>
    /// Each achievement receives the stage as a fraction of its target, so a stage of 1500 reports
    /// 1.5 toward STAGE1000 and 0.75 toward STAGE2000.
    /// </summary>
    private static void CheckSocialAchievementStage(double dStage)
    {
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.STAGE1000,	dStage / 1000);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.STAGE2000,	dStage / 2000);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.STAGE3000,	dStage / 3000);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.STAGE4000,	dStage / 4000);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.STAGE5000,	dStage / 5000);
    }

    /// <summary>
    /// Same ratio scheme against season targets: 250 seasons report 25 toward SEASONS10 and 0.025
    /// toward SEASONS10000.
    /// </summary>
    private static void CheckSocialAchievementSeason(double dSeason)
    {
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.SEASONS10,		dSeason / 10);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.SEASONS100,	dSeason / 100);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.SEASONS1000,	dSeason / 1000);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.SEASONS10000,	dSeason / 10000);
    }

    /// <summary>
    /// Ratio scheme again for the class: class 25 reports 2.5 toward ACTOR10 and 0.5 toward
    /// ACTOR50.
    /// </summary>
    private static void CheckSocialAchievementUserClass(double dClass)
    {
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.ACTOR10,	dClass / 10);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.ACTOR50,	dClass / 50);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.ACTOR100,	dClass / 100);
		GPSManager.Instance.ReportAchievement(GPSManager.ACHIEVEMENT.ACTOR200,	dClass / 200);
    }
    
	/// <summary>
	/// Leaderboards receive the raw value rather than a ratio; the int arguments used by callers
	/// widen implicitly to long.
	/// </summary>
	private static void CheckSocialLeaderboardNormalStage(long lStage)
	{
		GPSManager.Instance.ReportLeaderboard(GPSManager.LEADERBOARD.NORMALSTAGE, lStage);
	}
	
	private static void CheckSocialLeaderboardSpecialStage(long lStage)
	{
		GPSManager.Instance.ReportLeaderboard(GPSManager.LEADERBOARD.SPECIALSTAGE, lStage);
	}
	
	private static void CheckSocialLeaderboardRaidStage(long lStage)
	{
		GPSManager.Instance.ReportLeaderboard(GPSManager.LEADERBOARD.RAIDSTAGE, lStage);
	}
	
	private static void CheckSocialLeaderboardTowerStage(long lStage)
	{
		GPSManager.Instance.ReportLeaderboard(GPSManager.LEADERBOARD.TOWERSTAGE, lStage);
	}
	
	private static void CheckSocialLeaderboardUserClass(long lClass)
	{
		GPSManager.Instance.ReportLeaderboard(GPSManager.LEADERBOARD.ACTORCLASS, lClass);
	}
}
