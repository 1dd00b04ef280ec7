// Stands in for NGUI's UIInput and UIPopupList: a value with onChange/onSubmit lists; no keyboard, no drop-down.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose onChange/onSubmit is running, and the one being typed into.
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	string mDefaultText;

	public string defaultText
	{
		get { if (mDefaultText == null) mDefaultText = label != null ? label.text : ""; return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				if (selection == this) return;
				selection = this;
				UICamera.selectedObject = gameObject;
			}
			else if (selection == this)
			{
				selection = null;
				if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
			}
			UpdateLabel();
		}
	}

	protected virtual void Awake () { if (mDefaultText == null && label != null) mDefaultText = label.text; }

	protected virtual void Start () { UpdateLabel(); }

	void OnSelect (bool selected)
	{
		if (selected) selection = this;
		else if (selection == this) selection = null;
		UpdateLabel();
	}

	protected void ExecuteOnChange ()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}

	public void Submit ()
	{
		if (!NGUITools.GetActive(this)) return;
		UIInput before = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = before;
	}

	// The label shows the value, or the default text while the value is empty and the input not selected.
	public void UpdateLabel ()
	{
		if (label == null) return;
		label.text = string.IsNullOrEmpty(mValue) && !isSelected ? defaultText : mValue;
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel textLabel;

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}
