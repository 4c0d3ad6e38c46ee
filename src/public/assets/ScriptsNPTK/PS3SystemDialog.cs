using UnityEngine;
using System;
using System.Runtime.InteropServices;

// MonoBehaviour that implements the PS3 System Dialog.
// There are multiple overloads of the static Show...() functions that can be used to
// create the dialog. Each overload has a delegate as one of it's parameters.
//
// Set this delegate to a method that will be called when the user is finished with
// the dialog.
//
public class PS3SystemDialog : MonoBehaviour
{
	// Control which buttons will be visible on the dialog
	public enum Buttons
	{
		Cancel			= 0x00000000,
		YesNoCancel 	= 0x00000010,
		OkCancel		= 0x00000020,
		None			= 0x00000080,
		YesNo			= (None | YesNoCancel),		// Same bits as None and YesNoCancel
		Ok				= (None | OkCancel),			// Same bits as None and OkCancel
	}
	
	// Results of which button the user pressed
	public enum Button
	{
		None			= -1,
		Invalid			= 0,
		Ok				= 1,
		Yes				= 1,
		No				= 2,
		Back			= 3
	}
	
	
	/// <summary>
	/// Show the System Dialog.
	/// </summary>
	/// <param name="errorCode">Error code that was returned by one of the success/failure messages.</param>
	/// <param name="completion">Completion delegate.</param>
	public static void ShowErrorCode(int errorCode, System.Action completion)
	{
		if (CreateInstance( (button) => { completion(); } ))
			CheckError(_MsgDialogErrorCode(errorCode));
	}
	
	/// <summary>
	/// Show the System Dialog.
	/// </summary>
	/// <param name="msg">Message to appear in an error dialog.</param>
	/// <param name="allowedButtons">Buttons to show.</param>
	/// <param name="completion">Completion delegate.</param>
	public static void ShowErrorMsg(string msg, Buttons allowedButtons, Action<Button> completion)
	{
		if (CreateInstance(completion))
			CheckError(_MsgDialogCustom( (int) allowedButtons, msg));
	}

	/// <summary>
	/// Show the System Dialog.
	/// </summary>
	/// <param name="msg">Message to appear in a dialog that isn't an error dialog.</param>
	/// <param name="allowedButtons">Buttons to show.</param>
	/// <param name="completion">Completion delegate.</param>
	public static void ShowMsg(string msg, Buttons allowedButtons, Action<Button> completion)
	{
		if (CreateInstance(completion))
			CheckError(_MsgDialogCustom( 0x00000001 | (int )allowedButtons, msg));
	}
	
	//
	// End of public
	//
	
	static bool CreateInstance(System.Action<Button> completion)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("_PS3SystemDialog");
			DontDestroyOnLoad(go);
			
			instance = go.AddComponent<PS3SystemDialog>();
			instance.completion = completion;
			
			return true;
		}
		Debug.LogError("PS3SystemDialog is busy");
		return false;
	}
	
	static bool CheckError(int result)
	{
		if (result < 0)
		{
			Debug.LogError("PS3SystemDialog: error 0x" + result.ToString("X8"));
			return false;
		}
		return true;
	}
	
	// Update is called once per frame
	//
	void Update()
	{
		int buttonPressed;
		if (CheckError( _MsgDialogUpdate(out buttonPressed)))
		{
			if (buttonPressed != (int) Button.Invalid)
			{
				instance = null;
				Destroy(gameObject);
				completion((Button) buttonPressed);
			}
		}
		else
		{
			// Report an error, and close
			instance = null;
			Destroy(gameObject);
			completion(Button.Invalid);
		}
	}
	
	[DllImport("UnityNpToolkit")] private static extern int _MsgDialogErrorCode(int errorCode);
	[DllImport("UnityNpToolkit")] private static extern int _MsgDialogCustom(int type, [MarshalAs(UnmanagedType.LPStr)] string msgString);
	[DllImport("UnityNpToolkit")] private static extern int _MsgDialogUpdate(out int buttonPressed);
	
	static PS3SystemDialog instance;
	
	System.Action<Button> completion;
}
