using UnityEngine;

//鱼状态枚举
public enum FishState
{
    None,
    Swim,  //游泳
    Catch,  //捕获
    GetScore,  //得分
}

//设备处理类型枚举
public enum EnumDeviceProcessType : int
{
    None = 0,
    Single = 1,
    Double = 2,
}

//游戏结束类型枚举
public enum GameOverType
{
    None,
    Timeout,  //时间用光
    Break,  //游戏中选择返回游戏终止
    Disconnect,  //断开连接
}

//消息类型枚举
public enum UIMessageType
{
    None,
    NoMoney,  //金币不足
    NoIntegration,  //积分不足
    ServerError,  //服务器错误
    ItemMax,  //道具数已满
    ServerBusy,  //服务器繁忙
    ExitGame,  //退出游戏
    ServerDisconnect,  //服务器维护中
    GameOverTimeout,  //时间到退出
    GameOverUserBreak,  //选择退出游戏退出
    UserBreak,  //选择退出游戏
    NoItem,  //道具没有了
    BonusEvent1,  //奖励事件1
    BonusEvent2,  //奖励事件2
    ExitGameToRecharge,  //将要充值页面
    DuplicateLogin,  //重复登陆
    NoUserData,  //没有会员数据
    InvalidTicket,  //无效的票据
    Text,  //自由文字
}


/// <summary>
/// None is not the first member, so the default value of this enum is Init, not None.
/// </summary>
public enum UIMenuType
{
    Init,  //初始化菜单
    Start,  //开始游戏菜单
    None,
    Device,
    Message,
    MainMenu,  //主菜单
    Setting,  //设置菜单
    Shop,  //商店菜单
    Gaming,  //游戏中菜单
    Pause,  //游戏暂停菜单
    End,  //游戏结果菜单
    Result,  //得分菜单
    Ranking,  //排名菜单
    Help,  //帮助菜单
    GameStart, //游戏开始菜单
    Nickname,  //昵称设置
    
}

//摄像机状态
public enum enumCameraStep
{
    /// <summary>
    /// Numbers are explicit; PK steps are the normal ones plus 6, training steps plus 11.
    /// </summary>
    None = 0,
    Menu = 1,  //菜单
    Start = 2,  //开始
    Standby = 3,  //待机
    Playing = 4,  //游戏中
    End = 5,  //结束
    Moving = 6,  //移动中
    PKMenu = 7,  //PK菜单
    PKStart = 8,  //PK开始
    PKStandby = 9,  //PK等待
    PKPlaying = 10,  //PK游戏中
    PKEnd = 11,  //PK结束
    TrainingMenu = 12,
    TrainingStart = 13,
    TrainingStandby = 14,
    TrainingPlaying = 15,
    TrainingEnd = 16,
}

//摄像机类型
public enum enumCameraType
{
    None = 0,
    Focus = 1,  //固定
    Path = 2,  //轨道移动
    PlayerFocus = 3,  //玩家位置固定
    PlayerPath = 4,  //玩家位置移动
}

//鱼行动路线类型
public enum enumFishPathType
{
    Move = 0,  //游泳
    Flee = 1,  //逃跑
}

//语言文字枚举
public enum LangMessage
{
    SetNicknameRepeat,
    SetNicknameFilter,
    SetNicknameError,
    SetNicknameSymbol,
    SetNicknameLong,
    SetNicknameConform,
    ConformNoItem,
    /// <summary>
    /// Max is the number of messages; new messages go above it.
    /// </summary>
    Max
}

//游戏结算步骤
public enum GameStep
{
    None,  //无
    ServerStart,  //服务器内游戏准备开始
    ServerEnd,  //服务器内游戏结束
    Start,  //客户端游戏开始
    Gaming,  //游戏中
    End,  //游戏结束
    Timeout,  //游戏时间结束
    NoItem,  //道具不足
    Break,  //游戏终止
    ClientConform,  //设备确认视图
    ClientResult,  //设备结果视图
}

//服务器错误类型枚举
public enum ServerErrorCode
{
    NULL,
    DuplicateLogin,  //重复登陆
    InvalidTicket,  //无效票据
    NoGameServer,  //服务器维护中
    /// <summary>
    /// MAX counts only the codes above it (4); the codes from 100 on sit past it and are not
    /// included.
    /// </summary>
    MAX,
    NoUserData = 100,  //没有会员数据
    ServerDisconnect = 101,  //服务器维护中
    ServerBusy = 102,  //服务器繁忙
}

//音频枚举
public enum SoundType
{
    Music = 0,  //普通音乐
    LoopSound = 1,  //循环音乐
    Sound1 = 2,  //音效1
    Sound2 = 3,  //音效2
    ScoreSound = 4,  //SE分數音效
    TimeSound = 5,  //SE時間音效
    MenuSound = 6,  //SE菜單音效
    PlayerSound1 = 7,  //SE捕獲1音效
    PlayerSound2 = 8,  //SE捕獲2音效
    /// <summary>
    /// Number of audio tracks; new track types go before Max and raise it.
    /// </summary>
    Max = 9,  //最大音轨数量
}
