/*
 * A plain holder of two no-argument delegates, for video success and failure.
 */
namespace Assets.Scripts.Commom
{
    //看视频的回调, 由调用callPay的地方设置
    public class WatchingVedio
    {
        public delegate void OnPlayResult();
        public OnPlayResult _mPlaySuccess; //视频成功
        public OnPlayResult _mPlayFailure; //视频失败
    }
}
