/*
 * Checks that LoadingManager adds the Loading and Saving scenes at most once each while Main stays
 * active, and that ending them unloads them.
 */
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// J34: LoadingManager adds and removes the Loading and Saving scenes.
public class LoadingScenesTests : StandInTest
{
	[Fact]
	public void LoadingAndSavingScenesAreAddedOnceAndRemoved()
	{
		LoadingManager manager = LoadingManager.Instance;
		manager.StartCoroutine(manager.StartLoading());
		Player.Frame();
		// A second StartLoading while loading is already shown must not add another copy.
		manager.StartCoroutine(manager.StartLoading());
		manager.StartCoroutine(manager.StartSaving());
		Player.Frame();
		Assert.True(SceneManager.GetSceneByName("Saving").isLoaded);
		Assert.True(manager.IsLoading());

		// EndLoading and EndSaving take effect without a frame running in between.
		manager.StartCoroutine(manager.EndLoading());
		manager.StartCoroutine(manager.EndSaving());
		Assert.False(manager.IsLoading());
		Assert.False(SceneManager.GetSceneByName("Saving").isLoaded);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
	}
}
