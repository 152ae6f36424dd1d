using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LaunchGame : MonoBehaviour
{
	/*
	 * Switch the Scene to the next one (Index of the actual scene +1)
	 */
	public void SwitchScene()
	{
		int sceneIndex = SceneManager.GetActiveScene().buildIndex + 1;

		// Past the last scene this wraps to index 1, not 0.
		if (SceneManager.sceneCountInBuildSettings > sceneIndex) { SceneManager.LoadScene(sceneIndex); }
		else { SceneManager.LoadScene(1); }
	}
}
