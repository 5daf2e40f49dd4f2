using System;
using System.IO;
using UnityEngine;

namespace ElriNex.Joysticks
{
	[Serializable]
	public class JoystickAxis
	{   
		/// <summary>
		/// The name of the axis
		/// </summary>
		[SerializeField]
		private	string	name;

		/// <summary>
		/// Is the axis has been inverted
		/// </summary>
		[SerializeField]
		private bool    inverted;

		/// <summary>
		/// The input axis name drived from the joystick prefix and the axis name
		/// </summary>
		[SerializeField]
		private string	inputAxisName;

		/// <summary>
		/// A value of -1 if inverted is true and 1 otherwise
		/// </summary>
		private float	invertion;

		/// <summary>
		/// Initializes a new instance of the <see cref="JoystickAxis"/> class.
		/// </summary>
		public JoystickAxis()
		{
			name		 = "none";
			inverted	 = false;
			invertion	 = 1f;
		}

		/// <summary>
		/// The name of the axis
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return name; }
		}
		
		/// <summary>
		/// Is the axis has been inverted
		/// </summary>
		/// <value><c>true</c> if inverted; otherwise, <c>false</c>.</value>
		public bool Inverted
		{
			get { return inverted; }
		}

		/// <summary>
		/// Returns the current value of the axis
		/// </summary>
		/// <value>The value</value>
		public float Value
		{
			get
			{
				// Reads 0 while the axis is unbound ("none"), so an unset axis never queries the
				// input manager with a name that may not exist.
				return (name == "none" ? 0f : Input.GetAxis(inputAxisName) * invertion);
			}
		}

		/// <summary>
		/// Sets the name of the axis, the prefix of the joystick and the state of inversion
		/// </summary>
		/// <param name="prefix">The prefix of the controller</param>
		/// <param name="name">The name of the axis</param>
		/// <param name="inverted">If set to <c>true</c> it will invert.</param>
		public void Set(string prefix, string name, bool inverted)
		{
			this.name		 = name;
			this.inverted	 = inverted;
			// Cached as a multiplier so Value needs no branch per read; it is a non-serialized
			// field, so it is rebuilt on each Set call.
			this.invertion	 = inverted ? -1 : 1;
			// The input manager axis name is prefix plus axis name, for example "j2" + "axisX"
			// gives "j2axisX".
			this.inputAxisName = prefix + name;
		}
	}
	
	/// <summary>
	/// Lazily created singleton that drives the interactive binding of buttons, then sticks, and
	/// persists the result as JSON keyed by joystick id.
	/// </summary>
	public class JoystickSetup : MonoBehaviour
	{
		/// <summary>
		/// The joystick setup instance
		/// </summary>
		private static JoystickSetup instance;

		/// <summary>
		/// The path where the json file is located
		/// </summary>
		private	const string	SETUP_FILE_PATH	= "Assets/Resources/";
		/// <summary>
		/// The "file name" of the json file
		/// </summary>
		private const string	SETUP_FILE_NAME	= "joysticks_setup";
		/// <summary>
		/// The file extension
		/// </summary>
		private const string	SETUP_FILE_EXT	= ".json";

		/// <summary>
		/// The maximum number of joysticks that can be binded
		/// </summary>
		private	const int MAX_JOYSTICK_MEMORY   = 10;

		/// <summary>
		/// The buttons setup state
		/// </summary>
		private const string BUTTONS_SETUP_STATE	= "buttons_setup";
		/// <summary>
		/// The analogic sticks setup state
		/// </summary>
		private const string STICKS_SETUP_STATE		= "sticks_setup";
		/// <summary>
		/// The idle setup state
		/// </summary>
		private const string IDLE_STATE				= "idle";

		/// <summary>
		/// The minimum value to detect an axis has been triggered
		/// </summary>
		private const float MIN_AXIS_SETUP_VALUE	= 50f;
		
		/// <summary>
		/// The names of each analogic stick
		/// </summary>
		private string[] sticksNames	= { " : left stick up", " : left stick to right", " : right stick up", " : right stick to right" };
		/// <summary>
		/// The names of each axe
		/// </summary>
		private string[] axisNames		= { "axisX", "axisY", "axis3", "axis4", "axis5", "axis6", "axis7" };
		
		/// <summary>
		/// The number of buttons this joystick allows to setup
		/// </summary>
		public const int SETUP_BUTTONS_NUM = 4;
		/// <summary>
		/// The maximum number of joysticks this unit can use
		/// </summary>
		private const int JOYSTICK_NUM	  = 4;
		/// <summary>
		/// The total numner of axes this unit handles
		/// </summary>
		private const int TOTAL_AXES_NUM  = 7;
		
		/// <summary>
		/// The nimber of axes this unit reads
		/// </summary>
		public	const int AXES_NUM = 4;
		/// <summary>
		/// The nimber of buttons this unit reads
		/// </summary>
		public	const int BUTTONS_NUM = 20;
		
		/// <summary>
		/// The joystick that is being setup
		/// </summary>
		private Joystick setupJoystick;
		/// <summary>
		/// The current setup buttons set
		/// </summary>
		private KeyCode[][] buttons;
		/// <summary>
		/// The current setup state
		/// </summary>
		private string currentState;
		/// <summary>
		/// The index of the button being checked in the current state
		/// </summary>
		private int currentButtonSetup;
		/// <summary>
		/// The index of the axis being checked in the current state
		/// </summary>
		private int currentAxisSetup;
		/// <summary>
		/// The message for the GUI
		/// </summary>
		private string guiMessage;
		/// <summary>
		/// The current setup Json data
		/// </summary>
		private LitJson.JsonData setupData;
		
		/// <summary>
		/// The current value of each axes
		/// </summary>
		private float[] axesValues;
		/// <summary>
		/// The prefix to apply for the axes names
		/// </summary>
		private string axisPrefix;
		
		/// <summary>
		/// Gets the JoystickSetup instance
		/// </summary>
		/// <value>The JoystickSetup instance.</value>
		public static JoystickSetup	Instance
		{
			get
			{
				// Creating the GameObject here means the first access both spawns the component
				// and loads any saved setup file.
				if (instance == null)
				{
					// creates a new gameObject for the setup itself
					GameObject go = new GameObject("Joystick setup");
					// attaches the setup component to it
					instance = go.AddComponent<JoystickSetup>();
					// inits the setup component
					instance.Init();
				}
			
				return instance;
			}
		}
		
		/// <summary>
		/// Wheter the setup is running
		/// </summary>
		/// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
		public bool Running
		{
			get { return currentState != IDLE_STATE; }
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
		}
		
		/// <summary>
		/// Updates this instance.
		/// </summary>
		private void Update()
		{
			switch (currentState)
			{
				case BUTTONS_SETUP_STATE:
	
					// if the setup has checked all buttons
					if (currentButtonSetup >= SETUP_BUTTONS_NUM)
					{
						// switches to the next state
						currentState		= STICKS_SETUP_STATE;
						currentAxisSetup	= 0;
						// Axis names are 1-based per joystick ("j1" for Index 0), while joystick
						// indices are 0-based.
						axisPrefix			= "j" + (setupJoystick.Index + 1);
						// A fresh zeroed array per stick run, so values summed for earlier buttons
						// never leak into axis detection.
						axesValues			= new float[TOTAL_AXES_NUM];
						// Existing axes are cleared so CheckIfAxisAlreadyUsed only sees axes bound
						// during this run.
						setupJoystick.EraseAxes();
						
					}	else
					{
						// otherwise checks is any button is pressed for the current joystick
						KeyCode key = WaitForKey(setupJoystick.Index);
						// if a button has been pressed
						if (key != KeyCode.Break)
						{							
							// binds it to the joystick
							setupJoystick.SetButton(currentButtonSetup, key);
							// increase by one the value of the button being setup
							currentButtonSetup++;
						}
						// updates the GUI message
						guiMessage	= "Joystick " + (setupJoystick.Index + 1) + " : press button " + currentButtonSetup;
					}
					break;
				case STICKS_SETUP_STATE:
				
					// All AXES_NUM sticks are bound: the setup is saved and this instance is
					// destroyed in the same frame.
					if (currentAxisSetup >= AXES_NUM)
					{
						currentState	= IDLE_STATE;
						SaveSetup();
						CloseSetup();
						
					}	else
					{
						// Indexed by currentAxisSetup, which stays below AXES_NUM here, so the
						// four sticksNames entries must match AXES_NUM.
						guiMessage	= "Joystick " + (setupJoystick.Index + 1) + sticksNames[currentAxisSetup];
						// for each axis
						for (int i = 0; i < TOTAL_AXES_NUM; i++)
						{
							// updates the current value of the axis
							axesValues[i] += Input.GetAxis(axisPrefix + axisNames[i]);
							// if the setup is waiting for this axis value
							if (axesValues[i].Abs() > MIN_AXIS_SETUP_VALUE)
							{
								// if the axis is not bound yet
								if (setupJoystick.CheckIfAxisAlreadyUsed(axisNames[i]) == false)
								{
									// axis setup completed
									setupJoystick.SetAxis(currentAxisSetup, axisNames[i], axesValues[i] < 0);
									// The sign of the summed value decides inversion: a stick
									// pushed toward a negative reading is stored as inverted.
									currentAxisSetup++;
									
								}	else
								{
									// An axis already bound to an earlier stick resets every
									// accumulator, so the player must hold the intended stick
									// again.
									axesValues = new float[TOTAL_AXES_NUM];
								}
								
								// Only one axis can be accepted per frame; the scan stops at the
								// first axis over the threshold.
								break;
							}
						}
					}
					break;
				case IDLE_STATE:
				default:
					break;
			}
		}
		
		/// <summary>
		/// Inits the setup
		/// </summary>
		private void Init()
		{
			// sets the default buttons
			InitKeys();
			
			// sets the default state
			currentState	= IDLE_STATE;
			
			// starts with an empty json object
			setupData = new LitJson.JsonData();

			// The bare file name is tried first, relative to the working directory, then the
			// Assets/Resources path.
			string path = SETUP_FILE_NAME + SETUP_FILE_EXT;
			string jsonText = LoadFromPath(path);
			// LoadFromPath returns an empty string when the file is missing, so empty text means
			// "not found".
			if (jsonText == string.Empty)
			{
				path = SETUP_FILE_PATH + path;
				jsonText = LoadFromPath(path);
			}
			
			// checks if the file exists
			if (jsonText != string.Empty)
			{
				setupData = LitJson.JsonMapper.ToObject(jsonText);
			}
		}

		private string LoadFromPath(string path)
		{
			string jsonText = string.Empty;
			if (File.Exists(path))
			{
				jsonText = File.ReadAllText(path);
			}

			return jsonText;
		}
		/// <summary>
		/// Loads the setup the specified joystick
		/// </summary>
		/// <param name="joystick">The joystick.</param>
		public void LoadSetup(Joystick joystick)
		{
			// keeps trace of the joystick that is being setup
			setupJoystick = joystick;

			// the current buttons numbers
			int[]			buttonsIndexes	= new int[SETUP_BUTTONS_NUM];
			// checks for the joystick id
			string			joystickId		= joystick.Id;
			// does the json object contains the joystick we are looking for?
			bool			setupContainsJoystick	= setupData.Keys.Contains(joystickId);
			// Set when the saved entry lacks that section, so defaults are written for it below.
			bool			pullButtons		= false;
			bool			pullAxes		= false;
			
			// if the json object contains this joystick setup
			if (setupContainsJoystick)
			{
				// buttons
				if (setupData[joystickId].Keys.Contains("buttons"))
				{
					// gets the buttons values
					LitJson.JsonData	buttons	= setupData[joystickId]["buttons"];
					// gets the number of button wrote
					int numButtons = buttons.Count;
					// if it is less than the requested number
					if (numButtons < SETUP_BUTTONS_NUM)
					{
						// creates new ones to fill the array
						for (int i = numButtons; i < SETUP_BUTTONS_NUM; i++)
						{
							// Short saved lists are padded with identity indices, for example a
							// saved [5] becomes [5,1,2,3].
							buttons.Add(i);
						}
					}
					// fills the buttons array
					for (int i = 0; i < SETUP_BUTTONS_NUM; i++)
					{
						// Saved values are indices into the 20-entry per-joystick KeyCode row, not
						// KeyCode values.
						buttonsIndexes[i] = (int)buttons[i];
					}
					// inserts the buttons with any missing parameter
					buttons.Clear();
					for (int i = 0; i < SETUP_BUTTONS_NUM; i++)
					{
						buttons.Add(buttonsIndexes[i]);
					}
					
				}	else
				{
					pullButtons = true;
				}
				
				// axes
				if (setupData[joystickId].Keys.Contains("axes"))
				{
					// the current instantiated axes
					JoystickAxis[]	axes	= new JoystickAxis[AXES_NUM];
					// gets the sticks values
					LitJson.JsonData	axesData	= setupData[joystickId]["axes"];
					for(int i = 0; i < AXES_NUM; i++)
					{
						// instantiates a new axis component
						axes[i] = new JoystickAxis();
						
						LitJson.JsonData	axisData;
						// checks if the json object contains the current setup axis
						if (axesData.Keys.Contains(i.ToString()))
						{
							axisData = axesData[i.ToString()];	
							
						}	else
						{
							// creates a new json object
							axisData = new LitJson.JsonData();
							// inserts the default values
							axisData["name"]		= axes[i].Name;
							axisData["inverted"]	= axes[i].Inverted;
							// adds it to the axes data
							axesData[i.ToString()]	= axisData;
						}
			
						// gets the information
						string	name		= (string)axisData["name"];
						bool	inverted	= (bool)axisData["inverted"];
						// sets the axis
						axes[i].Set("j"+(setupJoystick.Index+1), name, inverted);
					}
					// Axes not found in the saved data are added to it with default "none" values,
					// so the next save writes a complete entry.
					setupJoystick.Axes = axes;
				}	else
				{
					pullAxes = true;
				}
							
			}	else
			{
				// An unknown joystick id gets an empty object that is filled with defaults below.
				setupData[joystickId] = new LitJson.JsonData();
				pullButtons = true;
				pullAxes	= true;
			}
			
			// if the buttons are missing
			if (pullButtons)
			{
				// gets the buttons
				LitJson.JsonData buttons = new LitJson.JsonData();
				// adding standard ones
				for (int i = 0; i < SETUP_BUTTONS_NUM; i++)
				{
					// The default mapping binds setup button i to the joystick's physical button
					// i.
					buttonsIndexes[i] = i;
					buttons.Add(i);
				}
				// inserts the sticks
				setupData[joystickId]["buttons"]	= buttons;
			}
			// if the axes are missing
			if (pullAxes)
			{
				// creates a new set of axes
				JoystickAxis[] axes = new JoystickAxis[AXES_NUM];
				// gets the axes
				LitJson.JsonData axesData = new LitJson.JsonData();
				// for each axis
				for(int i = 0; i < AXES_NUM; i++)
				{
					axes[i] = new JoystickAxis();

					// initalizes the json data
					LitJson.JsonData	axisObj = new LitJson.JsonData();
					// inits the values
					axisObj["name"]		= axes[i].Name;
					axisObj["inverted"]	= axes[i].Inverted;
					
					// inserts it
					axesData[i.ToString()] = axisObj;
				}
				// assigns the axes
				setupJoystick.Axes = axes;
				
				// inserts the sticks
				setupData[joystickId]["axes"]	= axesData;
			}
			
			// gets the buttons
			int joystickIndex = joystick.Index;
			for (int i = 0; i < SETUP_BUTTONS_NUM; i++)
			{
				int buttonIndex	 = buttonsIndexes[i];
				// Translates each stored index into this joystick's own KeyCode row, so one saved
				// mapping works whatever slot the device is plugged into.
				KeyCode buttonKey = buttons[joystickIndex][buttonIndex];
				// assigns the button
				joystick.SetButton(i, buttonKey);
			}
			
			// saves the setup and close it
			SaveSetup();
			// Loading also rewrites the file and destroys the singleton; the next Instance access
			// reloads from disk.
			CloseSetup();
		}
		
		/// <summary>
		/// Setups the specified joystick that's being connected
		/// </summary>
		/// <param name="joystick">The joystick that's being connected and needs to be setted</param>
		public void SetupJoystick(Joystick joystick)
		{
			// assigns the joystick that's begin setup
			setupJoystick	= joystick;
			// starts the buttons setup state
			currentState	= BUTTONS_SETUP_STATE;
			// the index of the button begin checked in the near future
			currentButtonSetup = 0;
			// gets the message
			guiMessage	= "Press button " + currentButtonSetup;
		}
		
		private void OnGUI()
		{
			// shows the message bellow
			GUI.Label(new Rect(10f, 10f, 200f, 20f), guiMessage);
		}
		
		/// <summary>
		/// Says if a joystick button has been pressed
		/// </summary>
		/// <param name="joystick">The joystick to scan</param>
		private KeyCode WaitForKey(int joystick)
		{
			// gets the buttons for the current joystick
			KeyCode[] joystickButtons = buttons[joystick];
			// for each button
			for (int i = 0; i < BUTTONS_NUM; i ++)
			{
				// Only the first pressed button in index order is reported in a given frame.
				if (Input.GetKeyDown(joystickButtons[i]))
				{
					// returns the key
					return joystickButtons[i];
				}
			}
			
			// in any other case it returns Break, meaning no button
			return KeyCode.Break;
		}
		
		/// <summary>
		/// Saves the current setup in a file ready to be read
		/// </summary>
		private void SaveSetup()
		{
			KeyCode[]							joystickButtons		= setupJoystick.Buttons;
			KeyCode[]							corrispondencyButtons	= buttons[setupJoystick.Index];
			string								joystick			= setupJoystick.Id;

			// sets the current joystick
			LitJson.JsonData joystickData	= new LitJson.JsonData();
			
			// saves the button set
			LitJson.JsonData buttonsData		= new LitJson.JsonData();
			for (int i = 0; i < SETUP_BUTTONS_NUM; i++)
			{
				// Buttons are saved as their position in the per-joystick KeyCode row, matching
				// how LoadSetup reads them back.
				int index = System.Array.IndexOf(corrispondencyButtons, joystickButtons[i]);
				buttonsData.Add(index);
			}
			
			// saves the axes
			JoystickAxis[] setupAxes = setupJoystick.Axes;
			LitJson.JsonData axesData = new LitJson.JsonData();
			for (int i = 0; i < AXES_NUM; i++)
			{
				LitJson.JsonData axisData = new LitJson.JsonData();
				axisData["name"]		= setupAxes[i].Name;
				axisData["inverted"]	= setupAxes[i].Inverted;
				
				axesData[i.ToString()] = axisData;
			}
			
			// insert the setup for the current joystick
			joystickData["buttons"] = buttonsData;
			joystickData["axes"]	= axesData;
			// Replaces only this joystick's entry; entries for other joystick ids loaded in Init
			// are kept.
			setupData[joystick]		= joystickData;
			
			// gets the json string
			string jsonString = LitJson.JsonMapper.ToJson(setupData);
			// formats it up
			jsonString = JsonFormatter.Format(jsonString);
			
			// builds up the file path: the bare file, which Init reads first, when it exists or
			// when there is no Assets/Resources folder (a built game); else the Resources one
			string path = SETUP_FILE_NAME + SETUP_FILE_EXT;
			if (!File.Exists(path) && Directory.Exists(SETUP_FILE_PATH))
				path = SETUP_FILE_PATH + path;
			
			// if the file allready exists
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			
			// sets the file data
			File.WriteAllText(path, jsonString);
		}
		
		/// <summary>
		/// Closes the setup
		/// </summary>
		private void CloseSetup()
		{
			// Clearing the static reference makes the next Instance access build a new setup
			// object.
			Destroy(instance.gameObject);
			instance = null;
		}
		
		/// <summary>
		/// Inits the keys.
		/// </summary>
		private void InitKeys()
		{
			// One row per joystick slot (JOYSTICK_NUM = 4), each with BUTTONS_NUM = 20 KeyCodes in
			// button order.
			buttons		= new KeyCode[JOYSTICK_NUM][];

			buttons[0]	= new KeyCode[] {KeyCode.Joystick1Button0,
										 KeyCode.Joystick1Button1,
										 KeyCode.Joystick1Button2,
										 KeyCode.Joystick1Button3,
										 KeyCode.Joystick1Button4,
										 KeyCode.Joystick1Button5,
										 KeyCode.Joystick1Button6,
										 KeyCode.Joystick1Button7,
										 KeyCode.Joystick1Button8,
										 KeyCode.Joystick1Button9,
										 KeyCode.Joystick1Button10,
										 KeyCode.Joystick1Button11,
										 KeyCode.Joystick1Button12,
										 KeyCode.Joystick1Button13,
										 KeyCode.Joystick1Button14,
										 KeyCode.Joystick1Button15,
										 KeyCode.Joystick1Button16,
										 KeyCode.Joystick1Button17,
										 KeyCode.Joystick1Button18,
										 KeyCode.Joystick1Button19};
										 
			buttons[1]	= new KeyCode[] {KeyCode.Joystick2Button0,
										 KeyCode.Joystick2Button1,
										 KeyCode.Joystick2Button2,
										 KeyCode.Joystick2Button3,
										 KeyCode.Joystick2Button4,
										 KeyCode.Joystick2Button5,
										 KeyCode.Joystick2Button6,
										 KeyCode.Joystick2Button7,
										 KeyCode.Joystick2Button8,
										 KeyCode.Joystick2Button9,
										 KeyCode.Joystick2Button10,
										 KeyCode.Joystick2Button11,
										 KeyCode.Joystick2Button12,
										 KeyCode.Joystick2Button13,
										 KeyCode.Joystick2Button14,
										 KeyCode.Joystick2Button15,
										 KeyCode.Joystick2Button16,
										 KeyCode.Joystick2Button17,
										 KeyCode.Joystick2Button18,
										 KeyCode.Joystick2Button19};
									
			buttons[2]	= new KeyCode[] {KeyCode.Joystick3Button0,
										 KeyCode.Joystick3Button1,
										 KeyCode.Joystick3Button2,
										 KeyCode.Joystick3Button3,
										 KeyCode.Joystick3Button4,
										 KeyCode.Joystick3Button5,
										 KeyCode.Joystick3Button6,
										 KeyCode.Joystick3Button7,
										 KeyCode.Joystick3Button8,
										 KeyCode.Joystick3Button9,
										 KeyCode.Joystick3Button10,
										 KeyCode.Joystick3Button11,
										 KeyCode.Joystick3Button12,
										 KeyCode.Joystick3Button13,
										 KeyCode.Joystick3Button14,
										 KeyCode.Joystick3Button15,
										 KeyCode.Joystick3Button16,
										 KeyCode.Joystick3Button17,
										 KeyCode.Joystick3Button18,
										 KeyCode.Joystick3Button19};
										 
			buttons[3]	= new KeyCode[] {KeyCode.Joystick4Button0,
										 KeyCode.Joystick4Button1,
										 KeyCode.Joystick4Button2,
										 KeyCode.Joystick4Button3,
										 KeyCode.Joystick4Button4,
										 KeyCode.Joystick4Button5,
										 KeyCode.Joystick4Button6,
										 KeyCode.Joystick4Button7,
										 KeyCode.Joystick4Button8,
										 KeyCode.Joystick4Button9,
										 KeyCode.Joystick4Button10,
										 KeyCode.Joystick4Button11,
										 KeyCode.Joystick4Button12,
										 KeyCode.Joystick4Button13,
										 KeyCode.Joystick4Button14,
										 KeyCode.Joystick4Button15,
										 KeyCode.Joystick4Button16,
										 KeyCode.Joystick4Button17,
										 KeyCode.Joystick4Button18,
										 KeyCode.Joystick4Button19};
		}
	}
}
