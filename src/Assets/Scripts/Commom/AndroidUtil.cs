/*
 * Bridges the game to a Java helper on Android for ads, ratings, banners, remote config values,
 * vibration and rewarded video, and does nothing but log on other platforms. Almost every call
 * looks up the Java class com.util.JniUtil, reads its static "util" object and invokes a method on
 * it. ShowRate and showResultAd together decide, using counters kept in PlayerPrefs and remote
 * config values read through getIntValue and getBoolValue, whether to open an in-game rating
 * prompt before asking for a result-page ad. callPay keeps the caller's WatchingVedio in a static
 * field until ReceiverResult receives the outcome as a JSON string, then clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Commom;

namespace Assets.Scripts.Commom
{
    /// <summary>
    /// Meant to exist once per run: Awake removes extra copies and keeps the survivor across scene
    /// loads.
    /// </summary>
    public class AndroidUtil : MonoBehaviour
    {
        public delegate void OnInterfaceEven(AdType type);
        /// <summary>
        /// Raised with Active_showRate when the player presses Yes on a rating prompt from ShowRate
        /// or showResultAdDirectly.
        /// </summary>
        public event OnInterfaceEven _eventInterface;
        public static bool _isAudit = false;

        private static int STATE_PAUSE = 10;
        private static int STATE_RESUME = 20;
        private static int STATE_FINISH = 30;

        /// <summary>
        /// Action codes sent as the single int argument of the Java jniCall or callPay; their
        /// meaning is fixed by the Java side, so a value must not change here unless it changes
        /// there too.
        /// </summary>
        public static int ACTION_SHARE = 1100; //分享
        public static int ACTION_SHARE_SUCCESS = 1101; //分享成功
        public static int ACTION_SHARE_FAIL = 1102; //分享失败
        public static int ACTION_FEEDBACK = 1110; //意见反馈
        public static int ACTION_RATE = 1201; //给个好评
        public static int ACTION_RATE_SYS = 1202;//系统评论CheckRateGradeAndGoToStore

        public static int ACTION_EXIT = 1301; //退出游戏
        public static int ACTION_EXIT_BACK = 1302; //退出游戏 取消

        public static int ACTION_AD_PAUSE = 2000; //暂停
        public static int ACTION_AD_PAUSE_CLOSE = 2106; //暂停广告关闭
        public static int ACTION_AD_RESULT = 2001;//结果页
        public static int ACTION_MORE = 2002; //更多好游戏
        public static int ACTION_AD_WATCH = 2200;//看视频
        public static int ACTION_AD_WATCH_NEW = 1999;//看视频 new接口
        public static int ACTION_TO_APP = 2003;// 去小游戏
        public static int ACTION_TO_APP_RANDOM = 2008;// 去小游戏
        public static int ACTION_TO_WECHAT = 2004;//去分享微信
        public static int ACTION_TO_WECHAT_AUTO = 2005;//一键去分享微信
        public static int ACTION_ATTENTION_WECHAT = 2006;//去关注微信
        public static int ACTION_EXCHANGE_CODE = 2007;// 兑换码

        public static int ACTION_RANKS=3000;//排行榜
        public static int ACTION_RANKS_LOGIN=3001;//排行榜登录
        public static int ACTION_RANKS_SUBMIT=3002;//排行榜提交


        public static int ACTION_BANNER_SHOW=2102;//Banner
        public static int ACTION_BANNER_HIDE=2103;//Banner


        /// <summary>
        /// Fallbacks used by ShowRate when the remote "rate_interval" and "rate_index" values can't
        /// be read, such as off Android or after a failed Java call.
        /// </summary>
        public static int rate_interval = 3;
        public static int rate_index = 3;
        public static string isOpenVideo = "isOpenVideo";
        //在Unity访问 Android的时候要做Andorid权限的 检查 并申请权限 否则会crash

        private static WatchingVedio _mWatchi;

        // 用于create地方
        private void Awake()
        {
            // The count includes this instance, so a result above one means a copy already exists
            // and the new one destroys its whole GameObject.
            if (FindObjectsOfType(typeof(AndroidUtil)).Length > 1)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        //事件码
        public static void callAndroid(int actionCode)
        {
            Debug.Log("事件码 >>> callAndroid actionCode:" + actionCode);
            // Off Android only the log line runs. On Android there is no try here, so a Java
            // failure throws to the caller.
            if (Application.platform == RuntimePlatform.Android)
            {
                // The class and its "util" object are looked up again on every call; nothing is
                // cached between calls.
                AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                jo.Call("jniCall", actionCode);
            }
        }

        //单条 原生广告显示
        public static void showNativeView(float top)
        {
            Debug.Log("原生广告 >>> showNativeView :" + top);
            Debug.Log(string.Format("Screen.width:{0},Screen.height:{1}", Screen.width, Screen.height));
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    jo.Call("showNativeView", top);
                    Debug.Log("===showNativeView--succeeded");
                }
                catch
                {
                    Debug.Log("广告调用失败---------showNativeView----------原生广告");
                }

            }
        }
        //暂停广告(插屏)show
        public static void showPauseAd(bool isSupportNative, float top)
        {
            Debug.Log("暂停广告(插屏) >>> showPauseAd:" + isSupportNative + " top:" + top);
            // The try on Android means a failed Java call is logged and swallowed, so callers get
            // no sign that the ad was not shown.
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    jo.Call("showPauseAd", isSupportNative, top);
                    Debug.Log("===showPauseAd--succeeded");
                }
                catch
                {
                    Debug.Log("广告调用失败---------showPauseAd----------暂停广告");
                }

            }
        }


        /// <summary>
        /// 点一次给好评显示广告
        /// </summary>
        /// <param name="comment">Comment.</param>
        public bool ShowRate(Transform comment)
        {
            bool flag = false;
            // showRateCount counts the prompts shown, rate_reqcount counts calls to this method,
            // and a nonzero isShow turns the prompt off for good.
            int count = PlayerPrefs.GetInt("showRateCount", 0);
            int reqCount = PlayerPrefs.GetInt("rate_reqcount", 0);
            int isshow = PlayerPrefs.GetInt("isShow", 0);
             Debug.Log("广告》》getBoolValue" + getBoolValue("isShowRate",true));
            // The remote flag defaults to true, so off Android the prompt logic runs with the
            // fallback index and interval.
            if (getBoolValue("isShowRate", true))
            {
                int index = getIntValue("rate_index", rate_index);
                int interval = getIntValue("rate_interval", rate_interval);
                // With the defaults index 3 and interval 3, the prompt is considered when the
                // stored count before this call is above 3 and leaves remainder 1, so on counts 4,
                // 7, 10 and so on.
                if (reqCount > index && reqCount % interval == interval - 2)
                {
                    Debug.Log("广告页面是否显示：" + isshow);
                    if (isshow == 0)
                    {
                        count++;
                        PlayerPrefs.SetInt("showRateCount", count);
                        // Only five prompts are shown. On the sixth qualifying call isShow is set
                        // to 1, which stops any later prompt without showing one.
                        if (count > 5)
                        {
                            PlayerPrefs.SetInt("isShow", ++isshow);
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                            comment.gameObject.SetActive(true);
                            comment.Find("Mask").gameObject.SetActive(true);
                            // Old listeners are removed first, so a button does not stack one
                            // handler per prompt and fire several times on one press.
                            comment.Find("Comment/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
                            // The prompt expects children "Mask", "Comment/Yes" and "Comment/No"
                            // directly under the given transform; a missing child makes Find
                            // return null and the call throws.
                            comment.Find("Comment/Yes").GetComponent<Button>().onClick.AddListener(() =>
                            {
                                Debug.Log("用户给了好评");
                                callAndroid(ACTION_RATE);
                                _eventInterface?.Invoke(AdType.Active_showRate);
                                comment.gameObject.SetActive(false);
                                comment.Find("Mask").gameObject.SetActive(false);
                                // Writes the value of isshow captured when the prompt opened, so
                                // pressing Yes stores 1 and ends all further prompts. Pressing No
                                // leaves isShow at 0, so prompts go on until the count limit.
                                PlayerPrefs.SetInt("isShow", ++isshow);
                            });

                            comment.Find("Comment/No").GetComponent<Button>().onClick.RemoveAllListeners();
                            comment.Find("Comment/No").GetComponent<Button>().onClick.AddListener(() =>
                            {
                                Debug.Log("用户取消了好评广告");
                                comment.gameObject.SetActive(false);
                                comment.Find("Mask").gameObject.SetActive(false);
                            });
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            // Runs on every call, whether or not the prompt was shown or the feature is off, so
            // the count keeps advancing toward the next qualifying value.
            reqCount++;
            PlayerPrefs.SetInt("rate_reqcount", reqCount);
            Debug.Log("reqCount：" + reqCount);
            return flag;
        }

        /// <summary>
        /// 暂停广告(好评)
        /// </summary>
        /// <param name="comment">好评页面</param>
        /// <param name="isSupportNative">是否支持原生</param>
        /// <param name="top">Top.</param>
        public void showResultAd(Transform comment, bool isSupportNative, float top)
        {
            // ShowRate runs before the platform check, so counters and the prompt update on every
            // platform.
            bool isShowRate = ShowRate(comment);
            Debug.Log("好评广告 >>> showResultAd:" + isSupportNative + " top:" + top + "  isShowRate:" + isShowRate);
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {

                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    Debug.Log("广告flag>>>>>>>>>>>>>>" + isShowRate);
                    // When the rating prompt is open, the ad is requested in its non-native form
                    // with top 0 whatever the caller passed; otherwise the caller's arguments go
                    // through unchanged.
                    if (isShowRate)
                    {
                        jo.Call("showResultAd", false, 0);
                        Debug.Log("广告===showResultAd--Succeeded");
                    }
                    else
                    {
                        jo.Call("showResultAd", isSupportNative, top);
                        Debug.Log("广告===isSupportNative--Succeeded");
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("好评广告调用失败--showResultAd：" + e);
                }
            }
        }

        /// <summary>
        /// 直接展示插屏，不需要用户点击。用于支付成功
        /// </summary>
        /// <param name="comment">好评页面</param>
        /// <param name="isSupportNative">是否支持原生</param>
        /// <param name="top">Top.</param>
        public void showResultAdDirectly(Transform comment, bool isSupportNative, float top)
        {
            // Opens the rating prompt every time, without ShowRate's counters or remote flag, and
            // writes no PlayerPrefs. Child paths carry one more "Comment" level than in ShowRate,
            // so this expects the prompt one level below the given transform.
            comment.gameObject.SetActive(true);
            comment.Find("Comment/Mask").gameObject.SetActive(true);
            comment.Find("Comment/Comment/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
            comment.Find("Comment/Comment/Yes").GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log("用户给了好评");
                callAndroid(ACTION_RATE);
                _eventInterface?.Invoke(AdType.Active_showRate);
                comment.gameObject.SetActive(false);
                comment.Find("Comment/Mask").gameObject.SetActive(false);
            });

            comment.Find("Comment/Comment/No").GetComponent<Button>().onClick.RemoveAllListeners();
            comment.Find("Comment/Comment/No").GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.Log("用户取消了好评广告");
                comment.gameObject.SetActive(false);
                comment.Find("Comment/Mask").gameObject.SetActive(false);
            });
            //好评广告
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");

                    // A caller's top value is ignored when native ads are not supported; the
                    // non-native request always sends top 0.
                    if (!isSupportNative)
                    {
                        Debug.Log("调了不支持原生的好评广告");
                        jo.Call("showResultAd", false, 0);
                        Debug.Log("===showResultAd--Succeeded");
                    }
                    else
                    {
                        Debug.Log("调了支持原生好评广告");
                        jo.Call("showResultAd", isSupportNative, top);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("好评广告调用失败--showResultAd：" + e);
                }
            }
        }

        //展示Banner
        public static void ShowBannerAd()
        {
            // callAndroid has no try of its own, so this catch is what keeps a Java failure from
            // reaching the caller. hideBannerAd has no such catch and lets the exception through.
            try
            {
                Debug.Log("展示Banner >>> showBannerAd");
                callAndroid(ACTION_BANNER_SHOW);
            }
            catch
            {
                Debug.Log("广告调用失败---------callPay----------视频广告");
            }


        }
        public static void hideBannerAd()
        {
            callAndroid(ACTION_BANNER_HIDE);
            Debug.Log("===hideBannerAd--");
        }

        //关闭暂停广告(插屏)&原生 关闭(好评广告不用调这个关闭)
        public static void closeNativeView()
        {
            Debug.Log("关闭原生广告 >>> closeNativeView");
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                jo.Call("closeNativeView");
            }
        }
        /// <summary>
        /// On Android the Java value is returned as it is, since the default is not passed to Java.
        /// The default comes back only off Android or when the call throws. getBoolValue and
        /// getStringValue follow the same pattern.
        /// </summary>
        public static int getIntValue(string key, int defaultV)
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    return jo.Call<int>("getIntValue", key);
                }
            }
            catch (Exception)
            {
            }
            return defaultV;
        }
        public static bool getBoolValue(string key, bool flag)
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    return jo.Call<bool>("getBoolValue", key);
                }
            }
            catch (Exception)
            {
                Debug.Log("广告获取Bool失败");

            }
            return flag;
        }
        public static string getStringValue(string key, string DV)
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    return jo.Call<string>("getStringValue", key);
                }
            }
            catch (Exception)
            {
            }
            return DV;
        }


        //震动API
        public static void Vibrate(int s)
        {
            // Calls Vibrate on Unity's current activity rather than on the JniUtil helper, so the
            // activity class must define a Vibrate method taking an int.
            if (Application.platform == RuntimePlatform.Android)
            {

                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("Vibrate", s);
                    Debug.Log("震动成功");
                }
                catch (Exception e)
                {
                    Debug.Log("震动失败 : " + e.Message);
                }
            }

        }
        public static void callPay(int actionCode, WatchingVedio watch)
        {
            // Stored before the platform check, so a second call before a result arrives replaces
            // the pending callback and the first caller is never notified.
            _mWatchi = watch;
            Debug.Log("视频广告 >>> callAndroid actionCode:" + actionCode);
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    Debug.Log("广告进来-----callPay----------视频广告");
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("util");
                    jo.Call("callPay", actionCode);
                    Debug.Log("===callPay--Succeeded");
                }
                catch (Exception e)
                {
                    Debug.Log("callPay视频广告调用失败：" + e);
                }
            }
            else
            {
                // Off Android the result is simulated at once with flag 0, which ReceiverResult
                // treats as failure. For example, actionCode 2200 yields {"code":2200,"flag":0}
                // and _mPlayFailure runs.
                new AndroidUtil().ReceiverResult("{\"code\":" + actionCode + ",\"flag\":0}");
            }

        }



        public void ReceiverResult(string json)
        {
            Debug.Log("===android call data:" + json);

            if (_mWatchi != null)
            {
                // Success needs an exact string match with code 2200 and flag 1. Any other text,
                // including other codes, extra spaces or a different key order, counts as failure.
                if ("{\"code\":2200,\"flag\":1}".Equals(json))
                {
                    _mWatchi._mPlaySuccess();
                }
                else
                {
                    _mWatchi._mPlayFailure();
                }
            }
            // Cleared after every result, so a repeated or late callback finds no watcher and
            // calls nothing.
            _mWatchi = null;
        }
    }
}
