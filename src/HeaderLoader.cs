/*
 * Downloads the game's resource files before play starts. It first fetches a JSON file list from a
 * platform folder and turns each entry into a Loader, which starts loading at once. Update then
 * averages the loaders' progress into the slider and label and restarts any loader that failed.
 * When every loader has finished, it fills the data tables and starts the game. If the file list
 * itself fails, an error text and a reconnect button are shown, and Reconnect runs the download
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeaderLoader : Window<HeaderLoader>
{
    private string downloadPath;
	/// <summary>
	/// iphone's no network connection
	/// </summary>
	public string notReachableText;
	/// <summary>
	/// Loader manager
	/// </summary>
	private List<Loader> loaders = new List<Loader>();

	public UISlider slider;
    public string gengxinziyuan;
    public UILabel label_dian;
    public UILabel label_progress;
    public GameObject button_reconnect;
    public UILabel label_info;

    public string filename;
    /// <summary>
    /// Number of dots shown after gengxinziyuan, cycling from 0 to 6.
    /// </summary>
    int  diannum = 0;
	void Start()
	{
		// Picks the platform folder under the main window's loaderPath. Any platform other than
		// Android and iPhone uses win64.
		if (Application.platform == RuntimePlatform.Android)
		{
			downloadPath = Window<MainMonoBehavior>.instance.loaderPath + "android/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			downloadPath = Window<MainMonoBehavior>.instance.loaderPath + "ios/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            downloadPath = Window<MainMonoBehavior>.instance.loaderPath + "win64/";
		}
		else
		{
            downloadPath = Window<MainMonoBehavior>.instance.loaderPath + "win64/";
		}
		Debug.Log("downloadPath:" + downloadPath);
	}

    
	public void Reconnect()
	{
		HideErrorInfo();
        // With ifLoader off, downloads are skipped and the game starts directly from the tables.
        if (Window<MainMonoBehavior>.instance.ifLoader)
        {
            StartCoroutine(IGameBegin());
        }
        else
        {
            Global.InitTable();
            Window<MainMonoBehavior>.instance.GameBegin();
        }
	}
    private IEnumerator IGameBegin()
    {
        yield return new WaitForSeconds(0.1f);        
        DownloadAndCache();
    }
    public void DownloadAndCache()
    {
        StartCoroutine(IDownloadAndCache());
    }


    private IEnumerator IDownloadAndCache()
    {
        // Waits for the cache system before requesting the file list.
        while (!Caching.ready)
        {
            yield return null;
        }
        string fileListURL = downloadPath + filename;

        Debug.Log(fileListURL);
        WWW www = new WWW(fileListURL);

        yield return www;
        // A failed file list shows notReachableText with the reconnect button, and no loaders are
        // created.
        if (www.error != null)
        {
            Debug.Log(www.error);
            ShowErrorInfo(null);
            yield break;
        }
        Debug.Log(www.text);

        FileUpdateData data = LitJson.JsonMapper.ToObject<FileUpdateData>(www.text);

        // Each Loader starts loading at once and is registered in LoaderManager under its file
        // name. Update tracks the loaders list.
        foreach (FileUpdate fileUpdate in data.filelist)
        {
            Loader loader = new Loader();
            loader.name = fileUpdate.file;
            loader.url = downloadPath + fileUpdate.file;
            loader.version = fileUpdate.version;
            loader.LoadWWW();
            LoaderManager.Set(loader.name, loader);
            loaders.Add(loader);
        }

    }


    class MyNum
    {
        public MyNum(int num)
        {
            i = num;
        }
        public int i { get; set; }
    }
    void Update()
	{
        // Every 20 frames one more dot is added, wrapping from 6 back to none.
        if (Time.frameCount % 20 == 0)
        {
            diannum = diannum + 1;
            if (diannum > 6)
            {
                diannum = 0;
            }

            label_dian.text = gengxinziyuan;
            for( var i = 0; i < diannum; ++i )
            {
                label_dian.text += ".";
            }

        }

        int count = loaders.Count;
		// There is nothing to track until the file list has produced loaders.
		if (count <= 0)
		{
			return;
		}
		float total = 0;
		bool allLoaded = true;

		foreach (Loader loader in loaders)
		{
			// A finished loader with an error is restarted and skipped, so it adds no progress
			// this frame and counts as unfinished.
			if (loader.loaded && loader.error != null)
			{
				allLoaded = false;
				loader.LoadWWW();
				Debug.Log(loader.error);
				continue;
			}

			if (!loader.loaded)
			{
				allLoaded = false;
			}
			total += loader.progress;
		}

		// Average of the loaders' progress. With three loaders at 1, 0.5 and 0, the slider shows
		// 0.5 and the label shows 50%.
		float progress = total / count;
		slider.sliderValue = progress;
		label_progress.text = progress * 100 + "%";

		if (allLoaded)
		{
            // Clearing the list makes later frames return at the count check, so the tables load
            // and GameBegin runs only once.
            loaders.Clear();

            Global.InitTable();
            Window<MainMonoBehavior>.instance.GameBegin();
		}
	}

	void ShowErrorInfo(string text)
	{
		button_reconnect.SetActiveRecursively(true);
		label_info.gameObject.SetActiveRecursively(true);
		if(text == null)
		{
			label_info.text = notReachableText;
		}
		else
		{
			label_info.text = text;
		}
	}

	void HideErrorInfo()
	{
		button_reconnect.SetActiveRecursively(false);
		label_info.gameObject.SetActiveRecursively(false);
	}
}
