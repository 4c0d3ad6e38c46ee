/*
 * When useStaticCache is set, Awake hands the listed objects and resource names to CacheUtils and
 * loads each sound name through SoundUtils, discarding the returned clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrecacheGO : MonoBehaviour {
	
	public List<string> resNames;
	public List<string> soundResNames;
	public List<GameObject> objects;
	public bool useStaticCache = false;
	
	void Awake () {
		
		if (useStaticCache) {
			
			foreach (GameObject obj in objects) {
				CacheUtils.CacheThis(obj);
			}
			
			foreach (string name in resNames) {
				CacheUtils.CacheThis(name);
			}
			
			foreach (string name in soundResNames) {
				SoundUtils.GetAudioClip(name);
			}
		}
	}
}
