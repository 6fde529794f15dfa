namespace CCGKit
{
    /// <summary>
    /// Способности в бою
    /// </summary>
    public class RuntimeEffect
    {
        public BattleEffects effect; //название эффекта
        public bool isPermanent; //да/нет
        public UnityEngine.Sprite icon; //спрайт иконки

        /// <summary>
        /// Копирует дату по способности в дату
        /// </summary>
        /// <example>способность из сериализованной даты копируется в уже имеющуюся</example>
        /// <returns>сгруппированная дата</returns>
        /// <param name="effect">событие</param>
        public RuntimeEffect(BattleEffect effect)
        {
            this.effect = effect.Effect;
            isPermanent = effect.IsPermanent;
            // Icon path is "EffectIcons/" plus the effect name, with "_PERMANENT" appended for
            // permanent effects. A missing sprite leaves icon null.
            if(!isPermanent)
                icon = UnityEngine.Resources.Load<UnityEngine.Sprite>("EffectIcons/" + this.effect.ToString());
            else
                icon = UnityEngine.Resources.Load<UnityEngine.Sprite>("EffectIcons/" + this.effect.ToString() + "_PERMANENT");
        }
    }
}
