/// <summary>
/// Message kinds numbered from None (0); SyncMove is 4 and MasterGameFinished is 10.
/// </summary>
public enum MessageId
{
    None,

    Moving,
    PlayAction,

    SyncPlayer,

    //Body Sync
    SyncMove,
    SyncRotate,
    HitData,
    Dead,

    UpdateUserInfo,

    MasterGameStated,
    MasterGameFinished,
}
