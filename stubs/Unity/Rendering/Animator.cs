// Stand-in of the Unity engine: Animator (no animation; triggers and states are accepted and forgotten).
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public void Play(string stateName) { }
    }
}
