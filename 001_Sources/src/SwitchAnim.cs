using UnityEngine;

namespace Sources
{
    /// <summary>
    /// A two-state switch of the settings screen; isOn is the position the screen reads.
    /// </summary>
    public class SwitchAnim : MonoBehaviour
    {
        public bool isOn = true;

        public void AnimateSwitch(bool animate)
        {
            isOn = !isOn;
            Animation switchAnimation = GetComponent<Animation>();
            if (animate && switchAnimation != null)
            {
                switchAnimation.Play(isOn ? "switch_on" : "switch_off");
            }
        }
    }
}
