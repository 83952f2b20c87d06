using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Commom;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AndroidUtilTests
{
    /// <summary>
    /// Collects every Console line of one test, both Debug.Log text and the stub's "[Android] ..."
    /// call lines.
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    private readonly AndroidUtil util;
    /// <summary>
    /// Each AdType raised through _eventInterface, in order, so tests can assert that exactly one
    /// event fired.
    /// </summary>
    private readonly List<AdType> events = new List<AdType>();

    public AndroidUtilTests()
    {
        // Every GameObject gets a Transform in its constructor, so walking Transforms reaches each
        // live object; FindObjectsOfType returns an array, so removing from the live list inside
        // the loop is fine.
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
        {
            Object.Destroy(t.gameObject);
        }
        PlayerPrefs.DeleteAll();
        // Off Android unless a test switches, so calls default to the editor path.
        Application.platform = RuntimePlatform.LinuxEditor;
        AndroidJavaObject.values.Clear();
        System.Console.SetOut(output);
        // AddComponent runs Awake, and the cleanup above guarantees this is the only AndroidUtil
        // alive.
        util = new GameObject("AndroidUtil").AddComponent<AndroidUtil>();
        util._eventInterface += events.Add;
    }

    /// <summary>
    /// The active flag lets RatePanel create its Mask hidden, so tests can see ShowRate turn it on.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    // The rating panel as ShowRate looks it up: Mask, Comment/Yes, Comment/No.
    private GameObject panel, mask;
    private Button yes, no;

    /// <summary>
    /// Builds the panel hidden with a hidden Mask, keeping the fields so tests can click the
    /// buttons and check which parts are active.
    /// </summary>
    private Transform RatePanel()
    {
        panel = new GameObject("RatePanel");
        panel.SetActive(false);
        mask = Child(panel, "Mask", false);
        GameObject comment = Child(panel, "Comment");
        yes = Child(comment, "Yes").AddComponent<Button>();
        no = Child(comment, "No").AddComponent<Button>();
        return panel.transform;
    }

    private bool Android(string call)
    {
        // The trailing newline anchors the match to a whole written call, so "showResultAd(True,
        // 120)" cannot match inside a longer argument list.
        return output.ToString().Contains("[Android] " + call + "\n");
    }

    [Fact]
    public void SecondAndroidUtilDestroysItsOwnGameObject()
    {
        new GameObject("Other").AddComponent<AndroidUtil>();

        // Only the first AndroidUtil may remain among live objects, so the second one's GameObject
        // has to leave the live list.
        Assert.Equal(new Object[] { util }, Object.FindObjectsOfType(typeof(AndroidUtil)));
    }

    [Fact]
    public void ActionCodesReachJniCallOnAndroidOnly()
    {
        AndroidUtil.callAndroid(AndroidUtil.ACTION_SHARE);
        Assert.Contains("callAndroid actionCode:1100", output.ToString());
        Assert.DoesNotContain("[Android]", output.ToString());

        Application.platform = RuntimePlatform.Android;
        AndroidUtil.callAndroid(AndroidUtil.ACTION_EXCHANGE_CODE);
        // The name is built by GetStatic as class name plus field, giving "com.util.JniUtil.util",
        // then jniCall with the action code.
        Assert.True(Android("com.util.JniUtil.util.jniCall(2007)"));
    }

    [Fact]
    public void BannerAdSendsItsActionCodes()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidUtil.ShowBannerAd();
        AndroidUtil.hideBannerAd();
        Assert.True(Android("com.util.JniUtil.util.jniCall(2102)"));
        Assert.True(Android("com.util.JniUtil.util.jniCall(2103)"));
    }

    [Fact]
    public void NativeAdShowsAndCloses()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidUtil.showNativeView(120);
        AndroidUtil.closeNativeView();
        Assert.True(Android("com.util.JniUtil.util.showNativeView(120)"));
        Assert.True(Android("com.util.JniUtil.util.closeNativeView()"));
    }

    [Fact]
    public void PauseAdReachesTheAndroidSide()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidUtil.showPauseAd(true, 80);
        Assert.True(Android("com.util.JniUtil.util.showPauseAd(True, 80)"));
    }

    [Fact]
    public void RatePromptShowsWhenDueAndYesRatesForGood()
    {
        Transform comment = RatePanel();
        // PlayerPrefs is empty, so the stored count starts at 0 and, as the isShowRate test shows,
        // advances by one per call; counts 0 to 3 must not prompt.
        for (int reqCount = 0; reqCount <= 3; reqCount++)
        {
            Assert.False(util.ShowRate(comment));
        }
        Assert.True(util.ShowRate(comment)); // reqCount 4: > 3 and 4 % 3 == 1
        Assert.True(panel.activeSelf);
        Assert.True(mask.activeSelf);
        // No hides the panel without rating; count 7 is the next due one (7 > 3, 7 % 3 == 1).
        no.onClick.Invoke();
        PlayerPrefs.SetInt("rate_reqcount", 7);
        Assert.True(util.ShowRate(comment)); // a second prompt: one click still acts once

        yes.onClick.Invoke();
        Assert.Contains("callAndroid actionCode:1201", output.ToString());
        Assert.Equal(new[] { AdType.Active_showRate }, events);
        Assert.False(panel.activeSelf);
        Assert.False(mask.activeSelf);
        // Yes stores isShow = 1, so count 10, though due, never prompts again.
        Assert.Equal(1, PlayerPrefs.GetInt("isShow", 0));
        PlayerPrefs.SetInt("rate_reqcount", 10);
        Assert.False(util.ShowRate(comment));
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void RatePromptNoOnlyHidesItUntilFivePromptsAreShown()
    {
        Transform comment = RatePanel();
        // Counts 4, 7, 10, 13 and 16 are the first five due counts; each must show, and each No
        // only hides.
        for (int prompt = 0; prompt < 5; prompt++)
        {
            PlayerPrefs.SetInt("rate_reqcount", 4 + 3 * prompt);
            Assert.True(util.ShowRate(comment));
            no.onClick.Invoke();
            Assert.False(panel.activeSelf);
            Assert.False(mask.activeSelf);
        }
        Assert.Empty(events);
        Assert.Equal(0, PlayerPrefs.GetInt("isShow", 0));
        // Count 19 would be the sixth prompt: none shows, and isShow flips to 1, so 22 stays
        // silent too.
        PlayerPrefs.SetInt("rate_reqcount", 19);
        Assert.False(util.ShowRate(comment));
        Assert.False(panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("isShow", 0));
        PlayerPrefs.SetInt("rate_reqcount", 22);
        Assert.False(util.ShowRate(comment));
    }

    [Fact]
    public void RatePromptNeverShowsWhenRemoteIsShowRateIsFalse()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidJavaObject.values["isShowRate"] = false;
        PlayerPrefs.SetInt("rate_reqcount", 4);
        Assert.False(util.ShowRate(RatePanel()));
        Assert.False(panel.activeSelf);
        // The count still moves from 4 to 5, so a disabled prompt keeps counting.
        Assert.Equal(5, PlayerPrefs.GetInt("rate_reqcount", 0));
    }

    [Fact]
    public void ResultAdAsksForNoNativeAdWhenThePromptShows()
    {
        Application.platform = RuntimePlatform.Android;
        Transform comment = RatePanel();
        util.showResultAd(comment, true, 120);
        Assert.True(Android("com.util.JniUtil.util.showResultAd(True, 120)"));
        // Count 0 gives no prompt, so the ad is requested with the caller's own flag and height.
        Assert.False(Android("com.util.JniUtil.util.showResultAd(False, 0)"));

        PlayerPrefs.SetInt("rate_reqcount", 4);
        util.showResultAd(comment, true, 120);
        Assert.True(panel.activeSelf);
        // When the prompt shows, the ad is requested as (False, 0) instead.
        Assert.True(Android("com.util.JniUtil.util.showResultAd(False, 0)"));
    }

    [Fact]
    public void ResultAdDirectlyShowsThePanelAndTheAd()
    {
        Application.platform = RuntimePlatform.Android;
        GameObject root = new GameObject("Root");
        // showResultAdDirectly takes a root whose "Comment" child holds its own Mask and
        // Comment/Yes/No, one level deeper than RatePanel.
        GameObject comment = Child(root, "Comment", false);
        GameObject innerMask = Child(comment, "Mask", false);
        GameObject inner = Child(comment, "Comment");
        Button innerYes = Child(inner, "Yes").AddComponent<Button>();
        Button innerNo = Child(inner, "No").AddComponent<Button>();
        root.SetActive(false);

        util.showResultAdDirectly(root.transform, false, 120);
        Assert.True(root.activeSelf);
        Assert.True(innerMask.activeSelf);
        // With false the ad goes out as (False, 0) even though 120 was passed.
        Assert.True(Android("com.util.JniUtil.util.showResultAd(False, 0)"));
        innerNo.onClick.Invoke();
        Assert.False(root.activeSelf);

        util.showResultAdDirectly(root.transform, true, 120);
        Assert.True(Android("com.util.JniUtil.util.showResultAd(True, 120)"));
        innerYes.onClick.Invoke(); // shown twice, one click still acts once
        Assert.True(Android("com.util.JniUtil.util.jniCall(1201)"));
        Assert.Equal(new[] { AdType.Active_showRate }, events);
        Assert.False(root.activeSelf);
        Assert.False(innerMask.activeSelf);
    }

    [Fact]
    public void RemoteValuesComeFromTheAndroidSide()
    {
        // The stub's Call<T> returns values[args[0]], so each getter must pass its key as the
        // first argument.
        AndroidJavaObject.values["rate_index"] = 7;
        AndroidJavaObject.values["isShowRate"] = false;
        AndroidJavaObject.values["share_text"] = "hi";
        Application.platform = RuntimePlatform.Android;
        Assert.Equal(7, AndroidUtil.getIntValue("rate_index", 3));
        Assert.False(AndroidUtil.getBoolValue("isShowRate", true));
        Assert.Equal("hi", AndroidUtil.getStringValue("share_text", "x"));
    }

    [Fact]
    public void RemoteValuesFallBackToTheDefault()
    {
        AndroidJavaObject.values["rate_index"] = 7;
        // The table holds 7, yet off Android the default wins without any Java call.
        Assert.Equal(3, AndroidUtil.getIntValue("rate_index", 3)); // off Android
        Application.platform = RuntimePlatform.Android;
        // rate_interval is absent, so Call<T> throws KeyNotFoundException and the getter must fall
        // back to 4.
        Assert.Equal(4, AndroidUtil.getIntValue("rate_interval", 4)); // the call fails
    }

    [Fact]
    public void VibrateReachesTheActivity()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidUtil.Vibrate(100);
        // The activity is reached through the static UnityPlayer.currentActivity field.
        Assert.True(Android("com.unity3d.player.UnityPlayer.currentActivity.Vibrate(100)"));
    }

    /// <summary>
    /// Names of WatchingVedio callbacks in the order they ran.
    /// </summary>
    private readonly List<string> played = new List<string>();

    private WatchingVedio Watch()
    {
        WatchingVedio watch = new WatchingVedio();
        watch._mPlaySuccess = () => played.Add("success");
        watch._mPlayFailure = () => played.Add("failure");
        return watch;
    }

    [Fact]
    public void RewardedVideoSucceedsOnTheAndroidSidesAnswer()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, Watch());
        // Only the request is sent; no callback runs until the Android side answers.
        Assert.True(Android("com.util.JniUtil.util.callPay(2200)"));
        Assert.Empty(played);
        util.ReceiverResult("{\"code\":2200,\"flag\":1}");
        // The repeated answer must add nothing, so a watch is used up by its first result.
        util.ReceiverResult("{\"code\":2200,\"flag\":1}");
        Assert.Equal(new[] { "success" }, played);
    }

    [Fact]
    public void RewardedVideoFailsInTheEditorAndOnAnyOtherAnswer()
    {
        // In the editor there is no Android side, so failure runs at once.
        AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, Watch());
        Assert.Equal(new[] { "failure" }, played);

        Application.platform = RuntimePlatform.Android;
        AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, Watch());
        // Code 2200 with flag 0 means failure; the later flag 1 arrives after the watch is used
        // and is ignored.
        util.ReceiverResult("{\"code\":2200,\"flag\":0}");
        util.ReceiverResult("{\"code\":2200,\"flag\":1}");
        Assert.Equal(new[] { "failure", "failure" }, played);
    }

    [Fact]
    public void SharedTypesServeTheGamesScripts()
    {
        // The delegates take one, two and three type arguments; AdType.ToString yields the member
        // name.
        DelayFunction1<AdType> name = type => type.ToString();
        DelayFunction2<int, int> sum = (a, b) => a + b;
        DelayFunction3<int, int, int> product = (a, b, c) => a * b * c;
        Assert.Equal("WatchiVedio_Failure", name(AdType.WatchiVedio_Failure));
        Assert.Equal(3, sum(1, 2));
        Assert.Equal(6, product(1, 2, 3));
    }
}
