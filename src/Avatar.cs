/*
 * Plain data record holding an avatar's level, availability and graphic part.
 */
using UnityEngine;

public class Avatar {
	public Avatar(){
	}
	public int level;
	public bool available;
	public string graphicPartName;
	public string graphicPartNamePath;
}
