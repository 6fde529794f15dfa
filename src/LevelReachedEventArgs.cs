using System;
using UnityEngine;

/// <summary>
/// Inform listeners about reaching new level
/// </summary>
public class LevelReachedEventArgs : EventArgs
{
	public int Number { get; private set;}
	
	/// <summary>
	/// Number is fixed here and stays read-only to listeners.
	/// </summary>
	public LevelReachedEventArgs(int number)
    {
		Number = number;
	}
}
