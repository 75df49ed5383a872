using System;
using UnityEngine;

/// <summary>
/// Put on each ball: hands Unity's collision message on to whoever listens, as GameManager does.
/// </summary>
public class CollisionEvents : MonoBehaviour {

	public event Action<Collision> CollisionEnter;

	private void OnCollisionEnter(Collision collision){
		if(CollisionEnter != null){
			CollisionEnter(collision);
		}
	}
}
