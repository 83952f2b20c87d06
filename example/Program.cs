// The host's part, as Unity and the Android side would play it: `dotnet run --project example [-- android]`.
using System;
using Assets.Scripts.Commom;
using UnityEngine;
using UnityEngine.UI;

// Off Android the game only logs its calls, so passing "android" is what makes them print as
// "[Android]" lines and read the values table.
bool android = args.Length > 0 && args[0] == "android";
if (android)
{
    Application.platform = RuntimePlatform.Android;
    // The values table answers every Call<T> by key, and a key missing from it throws.
    AndroidJavaObject.values["isShowRate"] = true;
    AndroidJavaObject.values["rate_index"] = 1;
    AndroidJavaObject.values["rate_interval"] = 2;
    AndroidJavaObject.values["share_text"] = "Come and play";
}

GameObject Child(GameObject parent, string name)
{
    GameObject child = new GameObject(name);
    child.transform.SetParent(parent.transform);
    return child;
}

AndroidUtil util = new GameObject("AndroidUtil").AddComponent<AndroidUtil>();
// Prints each AdType event the game reports.
util._eventInterface += type => Console.WriteLine("event: " + type);

// The result page's rating panel, as ShowRate looks it up.
GameObject panel = new GameObject("RatePanel");
GameObject mask = Child(panel, "Mask");
GameObject comment = Child(panel, "Comment");
Button yes = Child(comment, "Yes").AddComponent<Button>();
Child(comment, "No").AddComponent<Button>();
panel.SetActive(false);
mask.SetActive(false);

// Each call counts one more request, so this repeats until ShowRate brings the prompt up.
while (!panel.activeSelf)
{
    util.showResultAd(panel.transform, true, 120);
}
// The Yes button has no listener until the prompt has shown, so this click must come after the
// loop.
yes.onClick.Invoke();

AndroidUtil.ShowBannerAd();
AndroidUtil.hideBannerAd();
AndroidUtil.showPauseAd(true, 120);
AndroidUtil.showNativeView(120);
AndroidUtil.closeNativeView();
AndroidUtil.callAndroid(AndroidUtil.ACTION_SHARE);
AndroidUtil.Vibrate(100);
Console.WriteLine("share_text: " + AndroidUtil.getStringValue("share_text", "Share"));

WatchingVedio watch = new WatchingVedio();
watch._mPlaySuccess = () => Console.WriteLine("video: success");
watch._mPlayFailure = () => Console.WriteLine("video: failure");
AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, watch);
// Off Android, callPay has already reported failure. Here the video waits for this answer, and
// flag 1 makes it succeed.
if (android)
{
    // The Android side's answer, as UnitySendMessage would deliver it.
    util.ReceiverResult("{\"code\":2200,\"flag\":1}");
}
