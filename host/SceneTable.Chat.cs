// The scene table's chat part: the ChatManager that the Loading scene holds as a root object (its MiniChatPrefab is the mini chat, ChatMiniUI), and the scenes that need the chat.
using System.Reflection;
using CCGKit;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Chat()
        {
            Prefab("ChatManager").Root = typeof(ChatManager);
            SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Loading") Object.Instantiate(Resources.Load<GameObject>("ChatManager")); };
            foreach (string name in new[] { "City", "WorldsScene", "SearchScene" })
            {
                SceneSpec scene = EngineHost.Scenes[name];
                var previous = scene.Setup;
                scene.Setup = root =>
                {
                    previous?.Invoke(root);
                    typeof(BaseScene).GetField("isChatNeeded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(root.GetComponent<BaseScene>(), true);
                };
            }
        }
    }
}
