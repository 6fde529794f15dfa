using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit.GUI
{
    /// <summary>
    /// Icon of a squad's combo (team ability); the picture comes from the team abilities bundle.
    /// </summary>
    public class TeamAbillityIcon : MonoBehaviour
    {
        public Image AbillityIconPicture;

        [HideInInspector]
        public TeamAbility Abillity;

        /// <summary>
        /// Without the bundle the picture is left as it is.
        /// </summary>
        public void PopulateWithInfo(TeamAbility abillity)
        {
            Abillity = abillity;

            var bundle = AssetBundle.GetAllLoadedAssetBundles().ToList().Find(x => x.name == GameController.Instance.graphics.teamAbilBundle);
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                return;
            }

            AbillityIconPicture.sprite = bundle.LoadAsset<Sprite>(Abillity.GraphicPartName);
            var material = bundle.LoadAsset<Material>(Abillity.GraphicPartName);
            if (material != null)
            {
                AbillityIconPicture.material = material;
            }
        }

        /// <summary>
        /// Played when the combo fires in a battle replay: the picture pulses and settles back to
        /// its own scale.
        /// </summary>
        public void OnAbilityUsing()
        {
            AbillityIconPicture.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.5f, 2, 1f);
        }
    }
}
