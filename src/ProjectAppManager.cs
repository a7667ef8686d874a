using UnityEngine;

public class ProjectAppManager : MonoBehaviour
{
	/// <summary>
	/// Found lazily in the scene and logged when it is missing.
	/// </summary>
	private static ProjectAppManager _instance;
	private static ProjectAppManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ProjectAppManager>();
				if(_instance == null)
				{
					Debugger.LogError("the resource ProjectAppManager can't find");
				}
			}
			return _instance;
		}
	}

	public static bool nowDone
	{
		get;
		private set;
	}

	public static bool databaseDone
	{
		get;
		private set;
	}

	public string firebaseDatabaseName;
	public string firebaseCampaignsDatabaseName;
	public string forceCountryCodeCampaing;

	private void Awake () 
	{
		nowDone = false;
		databaseDone = false;
	}

	public void OnAppManagerInitialized()
	{
		FirebaseManager.GetData<ProjectData>(firebaseDatabaseName, GetProjectDataCallback);
	}

	public void OnReceiveServerTimeCallback()
	{
		nowDone = true;
	}

	/// <summary>
	/// The data is stored and marked loaded whatever success and exists say, so a failed fetch can
	/// leave projectData null, or hold whatever GetData passes back.
	/// </summary>
	private void GetProjectDataCallback(ProjectData data, bool success, bool exists)
	{
		AppConst.projectData = data;
		AppConst.projectData.loaded = true;
		databaseDone = true;
		Debugger.Log(AppConst.projectData.ToString());
	}
}
