/*
 * Each frame, loads MainMenu once the main expansion file exists; until then it asks the
 * downloader to fetch it.
 */
using UnityEngine;

public class DownloadObbExample : MonoBehaviour
{
	bool loading = false;

	void Update()
	{
		string expPath = GooglePlayDownloader.GetExpansionFilePath();

		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

		string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
		
		if(!string.IsNullOrEmpty(mainPath) && !loading)
		{
			// Set first so later frames don't start the scene load again.
			loading = true;
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu");	
		}
		else if(string.IsNullOrEmpty(mainPath))
		{
		GooglePlayDownloader.FetchOBB();
		}
	}

	void OnGUI()
	{
	}
}
