using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DSP.Common;
using DSP.Config;
using DSP.Models;
using DSP.Theme.Controls;

namespace DSP.View.Player
{
	public partial class wnd_recordcog : Window
	{
		private Recorder recoder;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public wnd_recordcog(Recorder recoder)
		{
			this.InitializeComponent();
			this.recoder = recoder;
			this.InitSoundDevice();
			this.BindData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitSoundDevice()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BindData()
		{
			// Edits go to a clone, so Cancel leaves the shared recorder unchanged. Changes are
			// copied back only in btn_ok_Click.
			Recorder rec = recoder.Clone();
			this.DataContext = rec;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btn_cancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btn_ok_Click(object sender, RoutedEventArgs e)
		{
			if (this.DataContext == null)
			{
				return;
			}
			recoder.SetData(this.DataContext as Recorder);
			SaveConfig();
			this.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveConfig()
		{
			try
			{
				// The recorder has a file of its own, so it does not replace the player that the
				// player window writes to Config.dsp.
				string fileName = Process.GetCurrentProcess().MainModule.FileName;
				string directoryName = System.IO.Path.GetDirectoryName(fileName);
				string path = System.IO.Path.Combine(directoryName, "Recorder.dsp");
				string jsonString = JsonHelper.GetJsonString(recoder);
				System.IO.File.WriteAllText(path, jsonString);
			}
			catch (Exception)
			{
			}
		}
	}
}
