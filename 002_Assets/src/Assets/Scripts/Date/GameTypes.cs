namespace DyCommonData
{
	// 道具(魚網)編號 1~5
	public enum ItemType
	{
		ReturnTicket = 1,
		SpeedUp = 2,
		SpeedDown = 3,
		ActiveBinding = 4,
		PassiveBinding = 5,
	}

	// GameProcess.GameMode 的值
	public enum GameModeType
	{
		SinglePlayer = 1,
		DualPlayer = 2,
	}

	// 電腦玩家模式 (不與 GameModeType 重複)
	public enum PlayerModeType
	{
		AI = 3,
	}
}
