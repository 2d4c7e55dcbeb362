/*
 * Lets any thread queue log messages, which the main thread prints on its next Update through one
 * persistent object. Log adds to a synchronized queue, and Update empties it with Debug.Log. The
 * instance is found or created on first access, or claimed by the first one to Start, and any
 * extra component removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThreadSaveLogManager : MonoBehaviour {
	
	private static ThreadSaveLogManager instance = null;
	public static ThreadSaveLogManager Instance{
		get{
			EnsureExistence();
			return instance;
		}
	}
	
	private Queue debugQueue;
	
	public static void EnsureExistence(){
		if(instance != null){
			return;
		}
	
		ThreadSaveLogManager instanceInScene = FindObjectOfType<ThreadSaveLogManager>();
		
		if(instanceInScene == null){
			GameObject gameObject = new GameObject("ThreadSaveLogManager", typeof(ThreadSaveLogManager));
			
			instanceInScene = gameObject.GetComponent<ThreadSaveLogManager>();
		}
		
		instance = instanceInScene;
		
		instanceInScene.Initialize();
	}
	
	private void Start()
	{
		if(instance == null){
			instance = this;
			
			Initialize();
		}else if(instance != this){
			Debug.LogWarning("Multiple ThreadSaveLogManagers in scene.");
			Destroy(this);
		}
	}
	
	private void Update(){
		while(debugQueue.Count > 0){
			Debug.Log((string)debugQueue.Dequeue());
		}
	}
	
	private void Initialize()
	{
		DontDestroyOnLoad(this);
		
		Queue queue = new Queue();
		
		// The synchronized wrapper locks each call, so Enqueue from other threads and Dequeue in
		// Update do not corrupt the queue.
		debugQueue = Queue.Synchronized(queue);
	}
	
	public void Log(string message)
	{
		debugQueue.Enqueue(message);
	}
}
