/*
 * Plain data holders with public fields and no logic: achievement definitions, item-use requests,
 * reward messages and dialogs, level-up rewards, and per-category notification counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementData {
	public int ID;
	public Dictionary<string, string> Name;
	public Dictionary<string, string> Description;
	public string GraphicPartName;
	public string Type;
	public int Level;
	public string Mark;
	public int AdditionIntData;
	public int Count;
	public List<CCGKit.ResourceStringData> Rewards;
}

public class UseItemData:SimpleData {
	public string itemType;
	public int boxType;
	/// <summary>
	/// Starts at 1, so an instance created without setting it stands for a single use.
	/// </summary>
	public int count = 1;
	public UseItemTypes useType;
}

public class Message
{
	public string Image;
	public string Name;
	public string Text;
	/// <summary>
	/// Rewards here are ResourceStringData, unlike DialogMessage and LevelUpData, which hold
	/// ResourceData.
	/// </summary>
	public List<CCGKit.ResourceStringData> Reward;
}

public class DialogMessage
{
	public string Image;
	public Dictionary<string, string> Name;
	public Dictionary<string, string> Text;
	public List<CCGKit.ResourceData> Rewards;
}


public class LevelUpData
{
	public List<CCGKit.ResourceData> Rewards;
}
public class NotificationCounter
{
	public int Mails;
	public int DailyTasks;
	public int DailyPremium;
	public int DailyBonuses;
	public int Achievements;
}
