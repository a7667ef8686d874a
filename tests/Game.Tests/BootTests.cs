using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
	[Theory]
	[InlineData("project_data", true)]
	[InlineData("no_such_record", false)]
	public void AppStart_LoaderHoldsMenuUntilDatabaseAndTimeAreDone(string record, bool loaded)
	{
		// A new app session: AppManager.Init has not run yet.
		typeof(Bootstrapper).GetField("initializedOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Image bar = null;
		Build<LoadingPanel>("LoadingPanel", p => p.progressBarImage = bar = p.gameObject.AddComponent<Image>());
		ProjectAppManager app = Build<ProjectAppManager>("Boot", a => a.firebaseDatabaseName = record);
		app.gameObject.AddComponent<Loader>();

		// Without the boot's lookups the menu scene holds at its 0.9 point.
		Frames(10);
		Assert.NotEqual("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(0.9f, bar.fillAmount, 3);

		PlayerPrefsObject.volume(0.25f);
		Time.timeScale = 0f;
		app.gameObject.AddComponent<Bootstrapper>();
		Frames(3);

		// A missing record leaves the defaults, not marked loaded; the menu still opens.
		Assert.Equal((loaded, true), (AppConst.projectData.loaded, AppConst.projectData.isLastVersion));
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, bar.fillAmount);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.25f, AudioListener.volume);
	}
}
