using UnityEngine;

// Keeps the quality settings of the game across scenes.
public class QualityManager : MonoBehaviour
{
	private static QualityManager instance;

	public static QualityManager Instance
	{
		get
		{
			EnsureExistence();
			return instance;
		}
	}

	public static void EnsureExistence()
	{
		if (instance != null) return;
		QualityManager manager = FindObjectOfType<QualityManager>();
		if (manager == null)
		{
			GameObject go = new GameObject("QualityManager", typeof(QualityManager));
			manager = go.GetComponent<QualityManager>();
		}
		instance = manager;
		DontDestroyOnLoad(manager);
	}
}
