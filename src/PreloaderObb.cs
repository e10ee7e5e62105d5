/*
 * Loads the game's expansion file on Android through GooglePlayDownloader. The first Android
 * Update reads the expansion path and, if the main file is absent, requests one FetchOBB download.
 * Until the main file appears, its path is read again each frame. Once it appears, a WWW load
 * starts, and when that load finishes Mainn.shared.onObbLoaded runs and this object is removed.
 * Off Android, Update logs once and returns.
 */
using UnityEngine;

public class PreloaderObb : MonoBehaviour
{
    private string expPath;

    private string logtxt;

    private bool alreadyLogged;

    private bool downloadStarted;

    private string mainPath;

    private WWW _www;

    private bool isNotAndroid;

    private bool _start_loading;

    private bool _have_MainPatch;

    private bool _have_expPath;

    void Start()
    {
    }

    public void log(string t)
    {
        // logtxt keeps every logged line, separated by newlines, as well as sending it to the
        // console.
        this.logtxt += t + "\n";
        Debug.Log("MYLOG " + t);
    }

    void Update()
    {
        UnityEngine.Debug.Log("preloader Update start ");

        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            // isNotAndroid keeps the warning from repeating every frame.
            if (!this.isNotAndroid)
            {
                UnityEngine.Debug.Log("Use GooglePlayDownloader only on Android device!");
                this.isNotAndroid = true;
            }

            return;
        }

        UnityEngine.Debug.Log("preloader Update2 start ");

        // downloadStarted makes this block run once, even when the expansion path is null.
        if (!this.downloadStarted)
        {
            this.downloadStarted = true;

            this.expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (this.expPath == null)
            {
                UnityEngine.Debug.Log("External storage is not available!");
            }else
            {
                this.mainPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);
                string pathpatch = GooglePlayDownloader.GetPatchOBBPath(this.expPath);

                if (!this.alreadyLogged)
                {
                    this.alreadyLogged = true;
                    
                    this.log("expPath = " + this.expPath);
                    this.log("Main = " + this.mainPath);
                }

                if (this.mainPath == null)
                {
                    UnityEngine.Debug.Log("The game needs to download 200MB of game content. It's recommanded to use WIFI connexion.");

                    // Start download
                    if (!this._start_loading)
                    {
                        UnityEngine.Debug.Log("GooglePlayDownloader.FetchOBB()");
                        GooglePlayDownloader.FetchOBB();
                        this._start_loading = true;
                    }
                }
            }
        }

        // While the main file is missing, it is re-checked every frame. Once it is found, it is
        // opened with LoadFromCacheOrDownload at version 0, and later frames wait for it to load.
        if (!this._have_MainPatch)
        {
            this.mainPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);

            if (this.mainPath != null)
            {
                // The path is turned into a file URI so WWW reads the file from local storage.
                string uri = "file://" + this.mainPath;
                UnityEngine.Debug.Log(" uri " + uri);

                this._www = WWW.LoadFromCacheOrDownload(uri, 0);
                this._have_MainPatch = true;
            }else
            {
                UnityEngine.Debug.Log(" mainPath == null ");
                return;
            }
        }

        // _www is set only once the main path has been found, so this check waits until the load
        // finishes.
        if (this._www != null && this._www.isDone)
        {
            Mainn.shared.onObbLoaded();
            Mainn.shared.removeGameObject(this.gameObject);
        }
        UnityEngine.Debug.Log("preloader Update complete ");
    }
}
