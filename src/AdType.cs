/// <summary>
/// Values passed to _eventInterface subscribers; only Active_showRate is raised in AndroidUtil.
/// </summary>
public enum AdType
{
    WatchiVedio_Success, //视频成功的回调
    WatchiVedio_Failure, // 视频失败回调
    Active_showRate, //给个好评回调
}
