/*
 * Plain data row with position, name, ID, Avatar and score resource.
 */
using CCGKit;
using UnityEngine;
public class LeadBordMember
{
    public int Position;
    public string MemberName;
    public int MemberID;
    public Avatar MemberAvatar;
    public ResourceData ScoreResource;
}
