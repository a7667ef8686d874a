using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void AppStart_LoaderHoldsMenuUntilDatabaseAndTimeAreDone()
	{
		Image bar = null;
		Build<LoadingPanel>("LoadingPanel", p => p.progressBarImage = bar = p.gameObject.AddComponent<Image>());
		ProjectAppManager app = Build<ProjectAppManager>("Boot", a => a.firebaseDatabaseName = "project_data");
		app.gameObject.AddComponent<Bootstrapper>();
		app.gameObject.AddComponent<Loader>();

		Frames(4);
		// The scene has reached its 0.9 hold point; the boot's lookups finish on AppManager's Start.
		Assert.True(ProjectAppManager.databaseDone && ProjectAppManager.nowDone);
		Assert.True(AppConst.projectData.loaded);
		Frames(3);

		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, bar.fillAmount);
		Assert.Equal(1f, Time.timeScale);
	}
}
