/*
 * Binds one configured key to a GameController view, and ChangeView can also be called directly,
 * such as from a UI button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI
{
    class ViewSwitch : MonoBehaviour
    {

        public GameController.Views View;

        public KeyCode Key;

        void Update()
        {
            if (Input.GetKeyDown(Key))
            {
                ChangeView();
            }
        }

        public void ChangeView()
        {
            // Relies on GameController.Current having been set in that controller's Awake.
            GameController.Current.SetView(View);
        }

    }
}
