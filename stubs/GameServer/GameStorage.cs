// Stands in for the DY game server's database: users, nicknames, ranking, shop and logs kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using DyCommonData;

public class GameStorage
{
    public Dictionary<int, UserData> Users = new Dictionary<int, UserData>();

    public void SetHooks(ServerGameProcess Server)
    {
        Server.OnReadUserData += ReadUserData;
        Server.OnAddUserData += user => { Keep(user); return true; };
        Server.OnUpdateUserData += (user, olduser) => { Keep(user); olduser.Copy(user); return true; };
        Server.OnCheckUserName += CheckUserName;
        Server.OnUpdateUserName += UpdateUserName;
        Server.OnReadRanking += ReadRanking;
        Server.OnReadLevelUserCount += ReadLevelUserCount;
        Server.OnUpdateLevelUserCount += (OldLevel, NewLevel) => true;
        Server.OnUserShop += UserShop;
        Server.OnAddBonusLog += AddBonusLog;
        Server.OnUserRecharge += user => false;
        Server.OnLogin += () => 100;
        Server.OnLogout += () => { };
        Server.OnAddLoginLog += UserID => 0;
        Server.OnUpdateLoginLog += (LogID, UserID) => true;
        Server.OnAddGameLog += user => true;
    }

    //an unknown ID gives a blank user (ID 0): ServerGameProcess then makes a new one
    public UserData ReadUserData(int UID)
    {
        UserData kept;
        if (!Users.TryGetValue(UID, out kept)) return new UserData();
        UserData user = new UserData(kept);
        user.LastBonusTime = kept.LastBonusTime;
        return user;
    }

    private void Keep(UserData user)
    {
        UserData kept = new UserData(user);
        kept.LastBonusTime = user.LastBonusTime;
        Users[user.ID] = kept;
    }

    private bool IsNameTaken(string Name, int UID)
    {
        return Users.Values.Any(u => u.ID != UID && u.Name == Name);
    }

    public int CheckUserName(ref string UserName)
    {
        int WorkResult = TextFilter.CheckText(ref UserName);
        if (WorkResult == 0 && IsNameTaken(UserName, 0)) WorkResult = 2;
        return WorkResult;
    }

    public int UpdateUserName(int UID, ref string UserName)
    {
        int WorkResult = TextFilter.CheckText(ref UserName);
        if (WorkResult != 0) return WorkResult;
        if (IsNameTaken(UserName, UID)) return 2;
        if (Users.ContainsKey(UID)) Users[UID].Name = UserName;
        return 1;
    }

    public string ReadRanking()
    {
        IEnumerable<UserData> top = Users.Values.OrderByDescending(u => u.Score).Take(10);
        return string.Join(";", top.Select(u => new RankingData(0, u.ID, u.Name, u.Score).GetStructData()));
    }

    public string ReadLevelUserCount()
    {
        int[] counts = new int[6];
        foreach (UserData u in Users.Values) counts[u.Level]++;
        return string.Join(";", counts);
    }

    public int UserShop(int UserID, int ItemID, int Count, int OldMoney, int OldIntegration, out int NewMoney, out int NewIntegration)
    {
        ItemData DefineItem = ItemDataSet.GetItem(ItemID);
        NewMoney = OldMoney;
        NewIntegration = OldIntegration;
        if (NewIntegration < DefineItem.Integration * Count) return 2;
        if (NewMoney < DefineItem.Money * Count) return 1;
        NewIntegration -= DefineItem.Integration * Count;
        NewMoney -= DefineItem.Money * Count;
        return 0;
    }

    //the bonus rules of ServerProcess.Server_OnAddBonusLog
    public int AddBonusLog(UserData user)
    {
        int BonusResult = 0;
        if (user.IsNewUser)
        {
            user.GetItem((int)ItemType.ReturnTicket).Count += 10;
            user.IsNewUser = false;
            BonusResult = 1;
        }
        else if (user.LastBonusTime.Date != DateTime.Now.Date)
        {
            user.Integration += 100;
            user.LastBonusTime = DateTime.Now;
            BonusResult = 2;
        }
        if (BonusResult != 0) Keep(user);
        return BonusResult;
    }
}
