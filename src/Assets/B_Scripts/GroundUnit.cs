/*
 * Empty MonoBehaviour whose Start and Update do nothing, so attaching it adds no behavior.
 */
using UnityEngine;

public class GroundUnit : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	
	void Update () 
	{
	
	}
}
