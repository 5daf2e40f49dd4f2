/*
 * Holds one controller's four button key codes and four axes, with axes 0 and 1 feeding the left
 * stick and 2 and 3 the right stick, whose angles it exposes. Init names it from Unity's joystick
 * list, resets axes and buttons, lets JoystickSetup load settings into it and then binds the
 * sticks; setting Axes or calling SetAxis rebinds them.
 */
using UnityEngine;
using ElriNex;

namespace ElriNex.Joysticks
{
    public class Joystick: MonoBehaviour
    {
        const int AXES_NUM = 4;
        const int BUTTONS_NUM = 4;

        [SerializeField]
        string id;
        int index;

        [SerializeField]
        KeyCode[] buttons;
        [SerializeField]
        JoystickAxis[] axes;

        [SerializeField]
        JoystickStick leftStick, rightStick;
        int buttonsNum;

        bool initialized = false;
        bool setupRunning = false;

        public string Id { get { return id; } }
        public int Index { get { return index; } }
        public KeyCode[] Buttons { get { return buttons; } set { buttons = value; } }
        public float LeftStickAngle { get { return leftStick.Angle; } }
        public float RightStickAngle { get { return rightStick.Angle; } }
        public JoystickAxis[] Axes
        {
            get { return axes; }
            set
            {
                axes = value;
                ReInitSticks();
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public void Init(int index = 0)
        {
            initialized = true;

            // Indexes Unity's list of connected joystick names, so index must fall within that
            // array.
            id = Input.GetJoystickNames()[index];
            this.index = index;

            leftStick = new JoystickStick();
            rightStick = new JoystickStick();

            // Axes and buttons are replaced before the load so loaded values land in fresh arrays,
            // and the sticks are bound only afterwards, to the loaded axes.
            EraseAxes();
            buttons = new KeyCode[BUTTONS_NUM];

            // load joystick setup
            JoystickSetup.Instance.LoadSetup(this);

            ReInitSticks();
        }

        void ReInitSticks()
        {
            // update axes
            leftStick.SetAxes(axes[0], axes[1]);
            rightStick.SetAxes(axes[2], axes[3]);
        }

        public void SetButton(int index, KeyCode keycode)
        {
            // A joystick not yet initialised is set up as the first connected one, index 0.
            if (!initialized)
                Init();

            buttons[index] = keycode;
        }

        public void SetAxis(int index, string axis, bool inverted)
        {
            // Axes are named by joystick number counted from 1, so index 0 gives the prefix j1.
            axes[index].Set("j" + (this.index + 1), axis, inverted);

            ReInitSticks();
        }

        public void EraseAxes()
        {
            axes = new JoystickAxis[AXES_NUM];
            for (int i = 0; i < AXES_NUM; i++)
                axes[i] = new JoystickAxis();
        }

        public bool CheckIfAxisAlreadyUsed(string axis)
        {
            for (int i = 0; i < AXES_NUM; i++)
            {
                if (axes[i].Name == axis)
                    return true;
            }

            return false;
        }

        [ContextMenu("Setup")]
        public void Setup()
        {
            if (Application.isPlaying && !JoystickSetup.Instance.Running)
                JoystickSetup.Instance.SetupJoystick(this);
        }
    }
}
