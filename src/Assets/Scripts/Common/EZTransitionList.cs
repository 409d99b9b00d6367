using UnityEngine;
using System;

[System.Serializable]
public class EZTransitionList {
	public EZTransition[] list = new EZTransition[0];

	public EZTransitionList(EZTransition[] l){
		list = l;
	}

	public EZTransitionList(){
		list = new EZTransition[0];
	}

	public void MarkAllInitialized(){
		for( int i=0; i<list.Length; i++){
			list[i].initialized = true;
		}
	}

	/**
	 * Returns an array of the names of all transitions configured in this EZTransitionList,
	 * in order.
	 * 
	 * @returns an array of the names of all transitions in this list
	 * */		
	public string[] GetTransitionNames(){
		if(list==null){
			return null;
		}
		string[] names = new string[ list.Length ];
		for(int i=0; i<list.Length; i++){
			names[i] = list[i].name;
		}
		
		return names;
	}
}
