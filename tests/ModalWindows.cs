using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Answers the modal windows that an action opens (the save dialog, the message box), in order,
/// from a Windows Forms timer that ticks inside their message loops; gives back their captions.
/// </summary>
static class ModalWindows
{
	public static List<string> Answer(Action action, params Action<Form>[] answers)
	{
		var captions = new List<string>();
		Form answered = null;
		var timer = new Timer { Interval = 100 };
		timer.Tick += (sender, e) =>
		{
			Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal && form != answered);
			if (modal == null || captions.Count == answers.Length)
				return;
			answered = modal;
			captions.Add(modal.Text);
			answers[captions.Count - 1](modal);
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			timer.Dispose();
		}
		return captions;
	}

	public static void Close(Form form)
	{
		form.Close();
	}

	/// <summary>Types the file name into the save dialog and presses its Save button.</summary>
	public static Action<Form> SaveAs(string path)
	{
		return form =>
		{
			// The file name's box, not the filter's list.
			AllControls(form).OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			((Button)AllControls(form).First(control => control is Button && control.Text == "Save")).PerformClick();
		};
	}

	static IEnumerable<Control> AllControls(Control parent)
	{
		return parent.Controls.Cast<Control>().SelectMany(control => new[] { control }.Concat(AllControls(control)));
	}
}
