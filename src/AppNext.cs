/*
 * Shows a daily-app button that opens an advertised app's URL. A coroutine waits ten seconds and
 * then loops. When the remote config flag show_daily_app is true, it requests one offer and parses
 * the JSON "apps" list into AppData. When the flag is false, it clears the list. Each update
 * raises AppsFetched, which fades the button in when the list has entries and out when it is
 * empty. The whole view dims while the health popup is open.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Firebase.RemoteConfig;

public class AppNext : MonoBehaviour
{
    List<AppData> _appUrlsList = new List<AppData>();

    private string NativeAdsPlacementId
    {
        get
        {
            return "YOUR_APPNEXT_PLACEMENT_ID";
        }
    }

    public TabPopup HealthPopup;

    CanvasGroup _buttonCanvasGroup;

    public class AppData
    {
        public string title;
        public string description;
        public string url;
    }

    private event System.EventHandler AppsFetched;

    void Start()
    {
        HealthPopup.StateChanged += HealthPopup_StateChanged;

        // The button container starts hidden and appears only once a fetch yields at least one
        // app.
        _buttonCanvasGroup = transform.FindChild("SecondContainer").GetComponent<CanvasGroup>();
        _buttonCanvasGroup.alpha = 0;

        AppsFetched += AppNext_AppsFetched;

        var buttonGO = transform.FindChild("SecondContainer/Button");

        // Loops forever: a two-second pause, then a 0.2 s punch-scale pulse on the button.
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(2);
        sequence.Append(buttonGO.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1));
        sequence.SetLoops(-1);

        StartCoroutine(FetchNativeAds());
    }

    void HealthPopup_StateChanged(object sender, System.EventArgs e)
    {
        bool open = HealthPopup.State == TabPopup.PopupState.Open;
        var cg = GetComponent<CanvasGroup>();
        // Dims to 0.1 instead of hiding while the popup is open, and returns to 1 when it closes.
        DOTween.To(() => cg.alpha, (v) => cg.alpha = v, !open ? 1f : 0.1f, 0.2f);
    }

    void AppNext_AppsFetched(object sender, System.EventArgs e)
    {
        bool hasButton = _appUrlsList.Count > 0;

        // The appear sound plays only when the button goes from fully hidden to shown, not on
        // refreshes while it is visible.
        if (_buttonCanvasGroup.alpha == 0)
        {
            if (hasButton) SoundManager.Play("appear");
        }

        DOTween.To(() => _buttonCanvasGroup.alpha, (v) => _buttonCanvasGroup.alpha = v, !hasButton ? 0 : 1, 0.2f);
    }

    public void Tapped()
    {
        // Only the first fetched app is used, and an empty list makes a tap do nothing.
        var app = _appUrlsList.FirstOrDefault();

        if (app != null)
        {
            Application.OpenURL(app.url);
        }
    }

    IEnumerator FetchNativeAds()
    {
        yield return new WaitForSeconds(10);

        while (true)
        {
            bool showButton = FirebaseRemoteConfig.GetValue("show_daily_app").BooleanValue;

            if (showButton)
            {
                string requestUrlTemplate = "https://admin.appnext.com/offerWallApi.aspx?id={0}&cnt=1";
                var appNextRequest = new WWW(string.Format(requestUrlTemplate, NativeAdsPlacementId));
                yield return appNextRequest;

                // An empty response, or one without an "apps" field, keeps the previous list and
                // raises no event.
                if (!string.IsNullOrEmpty(appNextRequest.text))
                {
                    var responseJson = JSONObject.Create(appNextRequest.text);

                    if (responseJson.HasField("apps"))
                    {
                        var appsJson = responseJson.GetField("apps");

                        var appDatas = new List<AppData>();

                        foreach (var jsonApp in appsJson.list)
                        {
                            var title = jsonApp.GetField("title").str;
                            var description = jsonApp.GetField("desc").str;
                            var urlApp = jsonApp.GetField("urlApp").str;

                            var appData = new AppData();
                            appData.title = title;
                            appData.description = description;
                            appData.url = urlApp;

                            appDatas.Add(appData);
                        }

                        // The list is replaced as a whole after parsing, so Tapped sees either the
                        // old list or the complete new one.
                        _appUrlsList = appDatas;

                        if (AppsFetched != null)
                        {
                            AppsFetched(this, new System.EventArgs());
                        }
                    }
                }
            }
            else
            {
                _appUrlsList = new List<AppData>();

                if (AppsFetched != null)
                {
                    AppsFetched(this, new System.EventArgs());
                }
            }
            
            // Fetches again after 8 minutes while an app is held, or after 1 minute when the list
            // is empty, for example right after the flag turns off.
            yield return new WaitForSeconds(_appUrlsList.Count != 0 ? 60 * 8 : 60 * 1);
        }
    }
}
