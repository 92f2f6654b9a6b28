/*
 * Room browser that keeps one persistent instance and lists every JSON room file under a fixed
 * level-one folder. It shows a panel with a remaining-count label and a Next button. Each Next
 * click loads the next file as a room and skips intro and boss rooms. It then initializes the room
 * and its enemy spawns for the current level and moves the player into it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(GraphicRaycaster))]
public class RoomLoader : MonoBehaviour
{
	private static RoomLoader instance;
	
	public string level;
	
	private string[] files;
	private int index;

	private RectTransform panel;

	private Text lblRemaining;
	private Button btnNext;

	// Use this for initialization
	public void Awake ()
	{
		// The first instance survives scene loads; any later one destroys its own GameObject.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void Start()
	{
		string message = string.Empty;
		files = Directory.GetFiles("Assets/Resources/Levels/level1/rooms/", "*.json", SearchOption.AllDirectories);
		index = 0;

		foreach (var file in files)
		{
			message = message + file + "\r\n";
		}

		Debug.Log(message);

		panel = UIComponentFactory.Instance.InstantiatePanel(transform);
		panel.gameObject.AddComponent<VerticalLayoutGroup>();
		panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200f);
		panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50f);
		lblRemaining = UIComponentFactory.Instance.InstantiateText(files.Length.ToString(), panel, TextAnchor.UpperLeft);
		btnNext = UIComponentFactory.Instance.InstantiateButton("Next", panel);

		btnNext.onClick.AddListener(OnNextRoom);
	}

	private void OnNextRoom()
	{
		if (index < files.Length)
		{
			// Makes the path relative to Resources; for example,
			// Assets/Resources/Levels/level1/rooms/a.json becomes Levels/level1/rooms/a.json.
			string filename = files[index].Replace("Assets/Resources/", string.Empty);
			Room room = RoomTechnique.Load(filename, null).InstantiateRoom();
			room = RoomTechnique.Load(filename, null).InstantiateRoom();

			if (room.ItIsIntro || room.ItIsBossRoom)
			{
				Debug.Log("Skipping Room: " + filename);
				index ++;
				// Skipping recurses into the next file, one call level per consecutive skipped
				// room, and stops when the list runs out.
				OnNextRoom();
			}
			else
			{
				Debug.Log("Loading Room: " + filename);

				// A room read from its file has no type yet, which reads as the first member.
				if (room.Type == default(RoomType))
				{
					// Such basic rooms get a 50/50 random size, so each click may show a different
					// layout for the same file.
					room.RoomSize = UnityEngine.Random.Range(0, 100) < 50 ? RoomSize.Small : RoomSize.Medium;
				}

				room.Initialize(LevelManager.Instance.LevelInfo.tileset);
				if (LevelManager.Instance.CurrentLevel.EnemySpawnManager != null)
				{
					LevelManager.Instance.CurrentLevel.EnemySpawnManager.Initialize(room);
				}
				FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, room);
				index ++;
			}
		}
		else
		{
			Debug.Log("Done!");
		}

		// Runs after every click, including the recursive calls for skipped rooms.
		lblRemaining.text = (files.Length - index).ToString() + " files left.";
	}
}
