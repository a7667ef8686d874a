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
	/// The data GetData passes back is stored (defaults when the fetch fails or the record is
	/// missing) and marked loaded only when it came from the server; the boot goes on either way.
	/// </summary>
	private void GetProjectDataCallback(ProjectData data, bool success, bool exists)
	{
		AppConst.projectData = data;
		AppConst.projectData.loaded = success && exists;
		databaseDone = true;
		Debugger.Log(AppConst.projectData.ToString());
	}
}
