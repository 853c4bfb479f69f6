/*
 * Stress scene that creates 100,000 sprite objects at random positions under one parent, spread
 * over frames. It reports progress to the loading screen as it goes and unloads that screen once
 * all are made.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingTest : MonoBehaviour 
{
	public Sprite sprite;
	public GameObject parent;

	// Use this for initialization
	void Start () 
	{
		int numberOfGOs = 100000;

		StartCoroutine(InstantiateOverTime(numberOfGOs));
	}

	void CreateGameObject (int goNumber)
	{
		float x = Random.Range (-8f, 8f);
		float y = Random.Range (-4f, 4f);

		GameObject go = new GameObject ("GameObject " + goNumber);
		go.transform.position = new Vector3 (x, y);
		go.transform.SetParent(parent.transform, false);

		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = sprite;
	}

	IEnumerator InstantiateOverTime(int numberOfGOs)
	{
		// At 5,000 objects per frame, 100,000 objects take 20 frames. Progress is updated after
		// every object, so it reads 0.05 at the end of the first frame.
		int itemsPerFrame = 5000;
		int spawned = 0;

		while (spawned < numberOfGOs) 
		{
			for (int i = 0; i < itemsPerFrame; i++) 
			{
				CreateGameObject (spawned);
				spawned++;

				float progress = (float)spawned / (float)numberOfGOs;

				LoadingScreen loadingScreen = LoadingScreen.Instance ();

				if (loadingScreen != null) 
				{
				    loadingScreen.SetProgress (progress);
				}
			}

			yield return null;
		}

        SceneManager.UnloadScene(Scenes.LoadingScreen);
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
