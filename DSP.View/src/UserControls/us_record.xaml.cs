/*
 * A WPF control that records audio from the WASAPI device selected on the bound Recorder into a
 * WAV file, and reports progress back to that Recorder. A PLAY message from the network for this
 * control's demo IP sets the record toggle; the toggle's Checked handler starts recording. STOP
 * messages, the stop button and Dispose all go through StopRecording. Captured buffers are passed
 * to the UI thread, where they are appended to the file and the elapsed time and peak levels are
 * updated. When capture ends, OnRecordingStopped closes the file, releases the capture object and
 * resets the toggle and display; the next start then creates a new capture object.
 */
using DSP.Theme.Controls;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using DSP.Models;
using DSP.Protocol;
using System.IO;
using System.Net;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using DSP.Theme.Controls.Dialogs;
using DSP.View.Localization;
using System.Linq;
using SimpleMvvmToolkit;
using DSP.Config;

namespace DSP.View.UserControls
{
	/// <summary>
	/// us_record.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class us_record : UserControl
	{
		#region @ Field @
		private IWavePlayer _wavePlayer;
		private AudioFileReader _audioFileReader;
		private Action<float> _volumeCallback;

		private Timer _playTimer = new Timer();
		private Timer _timer = new Timer();

		private readonly System.Threading.SynchronizationContext _syncContext;

		private IPAddress DemoIP;
		private EnumDeviceType _EType;

		private Recorder recorder;

		/// <summary>
		/// Created on demand by StartRecording, then disposed and set to null by StopRecording, so
		/// each recording session gets a new capture object.
		/// </summary>
		private IWaveIn _WaveIn;
		/// <summary>
		/// Opened once per recording in StartRecording, written only from Dispatcher callbacks, and
		/// closed in StopWaveOut.
		/// </summary>
		private WaveFileWriter _fileWritwer;

		private string _outputFilename;
		private string _outDir;

		private bool m_FlagRecordingStopped = false;

		private DoubleAnimation _fadeAnimation;
		#endregion @ Field @

		#region @ Constructor @

		public us_record(IPAddress demoip, Recorder recorder)
		{
			InitializeComponent();

			DemoIP = demoip;
			this.recorder = recorder;

			this.BindControlEvent();
			this.SetBinding();
		}

		#endregion @ Constructor @

		#region @ BindControlEvent @

		private void BindControlEvent()
		{
			// Window_Loaded calls this method again on every load, so removing each handler before
			// adding it keeps exactly one subscription per event.
			this.Loaded -= Window_Loaded;
			this.Loaded += Window_Loaded;
			this.Unloaded -= Window_Unloaded;
			this.Unloaded += Window_Unloaded;
			CommonMsgManager.PlayerMsgRecived -= OnPlayerMsgRecived;
			CommonMsgManager.PlayerMsgRecived += OnPlayerMsgRecived;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.BindControlEvent();
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			this.UnBindControlEvent();
		}

		private void UnBindControlEvent()
		{
			this.Unloaded -= Window_Unloaded;
			CommonMsgManager.PlayerMsgRecived -= OnPlayerMsgRecived;
		}

		private void OnPlayerMsgRecived(object sender, NetEventArgs e)
		{
			// When no device matches, FirstOrDefault returns a default pair with a null Value,
			// which the check below rejects.
			var conn = DevManager.Demos.FirstOrDefault(c => c.Value?.Device != null && c.Value.Device.IPAddr.Equals(e.IP));

			// Messages are handled only when they come from the demo this control was built for.
			if (conn.Value != null && conn.Key.Equals(DemoIP))
			{
				PlayerControler pmsg;
				if ((pmsg = e.obj as PlayerControler) != null)
				{
					if (pmsg.target == Enum_ControlTarget.RECORDER_LEFT ||
						pmsg.target == Enum_ControlTarget.RECORDER)
					{
						switch (pmsg.controlType)
						{
							case Enum_ControlType.PLAY:
								// Network events arrive off the UI thread, so changes to controls
								// are queued through the Dispatcher.
								this.Dispatcher.BeginInvoke(new Action(() =>
								{
									btn_record.IsChecked = true;
								}));
								break;

							case Enum_ControlType.STOP:
								this.Dispatcher.BeginInvoke(new Action(this.StopRecording));
								break;

							default:
								break;
						}
					}
				}
			}
		}

		#endregion @ BindControlEvent @

		#region @ Control Event @

		private void Btn_Stop_Recording_Checked(object sender, RoutedEventArgs e)
		{
			this.btn_stop.IsPrePressed = true;
			this.StartRecording();
		}

		private void Btn_Stop_Recording_Unchecked(object sender, RoutedEventArgs e)
		{
			this.btn_stop.IsPrePressed = false;
		}

		#endregion @ Control Event @

		#region @ Methods @

		private void SetBinding()
		{
			this.DataContext = this.recorder;
		}

		private void InitializeAudioSource()
		{
			try
			{
				// Any failure is swallowed and leaves _WaveIn null, so StartRecording then throws
				// on _WaveIn.WaveFormat and shows its error popup instead.
				this._WaveIn = new WasapiCapture(this.recorder.SelectedDevice);

				this._WaveIn.DataAvailable += this.OnDataAvailable;
				this._WaveIn.RecordingStopped += this.OnRecordingStopped;
			}
			catch (Exception)
			{
			}
		}

		private void OnDataAvailable(object sender, WaveInEventArgs e)
		{
			// DataAvailable fires on the capture thread; queuing the write keeps all use of the
			// writer on the UI thread, the same thread as StopWaveOut.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this._fileWritwer.Write(e.Buffer, 0, e.BytesRecorded);
				// Elapsed whole seconds are bytes written divided by bytes per second, truncated.
				// For example, 1,000,000 bytes at 384,000 bytes/s (48 kHz, stereo, 32-bit float)
				// gives 2, which displays as 00:00:02.
				int secondsRecorded = (int)(this._fileWritwer.Length / this._fileWritwer.WaveFormat.AverageBytesPerSecond);

				var tSpan = new TimeSpan(0, 0, secondsRecorded);
				// Only hours, minutes and seconds are shown, so a recording longer than a day
				// wraps back to 00 hours.
				this.recorder.CurrentTime = tSpan.Hours.ToString("00") + ":" + tSpan.Minutes.ToString("00") + ":" + tSpan.Seconds.ToString("00");

				this.UpdateAudioMeter();
			}));
		}

		private void UpdateAudioMeter()
		{
			// Reads peak values at index 0 and 1; a single-channel device feeds both levels from
			// index 0.
			var peaks = this.recorder.SelectedDevice.AudioMeterInformation.PeakValues;
			this.recorder.LevelLeft = peaks[0];
			this.recorder.LevelRight = peaks.Count > 1 ? peaks[1] : peaks[0];
		}

		private void OnRecordingStopped(object sender, StoppedEventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				this.m_FlagRecordingStopped = true;

				// The writer is closed first, so the WAV header is finalized before the capture
				// object is released.
				this.StopWaveOut();

				this.StopRecording();

				if (e.Exception != null)
				{
					MessageBox.Show(string.Format("Warning : {0}", e.Exception.Message));
				}

				this.SetControlState(false);

				this.m_FlagRecordingStopped = false;
			}));
		}

		private void SetControlState(bool isRecording)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Only the stopped state changes anything; a call with true queues an empty
				// action.
				if (!isRecording)
				{
					// Only the left level is reset here; the right level keeps its last value.
					this.recorder.LevelLeft = 0;
					this.recorder.CurrentTime = "00:00:00";

					if (!isRecording) this.btn_record.IsChecked = isRecording;
				}
			}));
		}

		private void StopWaveOut()
		{
			if (this._fileWritwer != null)
			{
				this._fileWritwer.Dispose();
				this._fileWritwer = null;
			}
		}

		private void btn_SettingGain_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				if (this.btn_record.IsChecked.Value)
				{
					// While recording, a left press on the gain control is marked handled. Gain is
					// applied only at start, so it cannot change partway through a file.
					e.Handled = true;
				}
			}
		}

		private void StartRecording()
		{
			try
			{
				if (this._WaveIn == null)
				{
					this.InitializeAudioSource();
				}

				this._outDir = this.recorder.RecordPath;

				Directory.CreateDirectory(this._outDir);
				// Gain is treated as a percentage of the endpoint master volume; for example, 75
				// becomes the scalar 0.75.
				this.recorder.SelectedDevice.AudioEndpointVolume.MasterVolumeLevelScalar = this.recorder.Gain / 100f;

				// The file name comes from a format string filled with localized resource text and
				// the current time, so separate sessions get separate files.
				this._outputFilename = string.Format(Strings.file_record_default, this.TryFindResource(Strings.update_record_28).ToString(), DateTime.Now);

				// The writer takes the capture format, so buffers are stored exactly as captured,
				// with no conversion.
				this._fileWritwer = new WaveFileWriter(Path.Combine(this._outDir, this._outputFilename), this._WaveIn.WaveFormat);

				_WaveIn.StartRecording();

				this.SetControlState(true);

				this.ButtonFadeBlink();
			}
			catch (Exception)
			{
				var caption = this.TryFindResource(Strings.popup_error_title);

				PopupWindow wnd = new PopupWindow();

				wnd.ShowMessage(caption.ToString(), EnumButtonStyle.OK, EnumMessageType.ERROR);

				this.SetControlState(false);
			}
		}

		private void StopRecording()
		{
			try
			{
				if (_WaveIn != null)
				{
					_WaveIn.StopRecording();
				}
				DSP.Protocol.NetEventArgs eargs = new DSP.Protocol.NetEventArgs();
				eargs.obj = this.recorder._Guid;

				_WaveIn.Dispose();
				_WaveIn = null;
			}
			catch (Exception)
			{
			}
			finally
			{
				// Runs even if stopping throws, so the endless blink is always replaced by the
				// finite fade.
				this.ButtonFadeBlinkStop();
			}
		}

		private void ButtonFadeBlink()
		{
			// Fades opacity from 0 to 1 in 0.2 s and back again, so one blink cycle takes 0.4 s
			// and repeats until another animation replaces it.
			this._fadeAnimation = new DoubleAnimation
			{
				From = 0,
				To = 1,
				AccelerationRatio = 0.2,
				AutoReverse = true,
				Duration = TimeSpan.FromSeconds(0.2),
				RepeatBehavior = RepeatBehavior.Forever,
			};

			// Grid.Opacity
			grid_recordLight.BeginAnimation(OpacityProperty, _fadeAnimation);

			// Stop Button
			btn_stop.LeftLightAnimation(OpacityProperty, _fadeAnimation);
		}

		private void ButtonFadeBlinkStop()
		{
			// Starting a new animation on the same property replaces the endless blink; this one
			// does not reverse, so opacity settles at 1 after 0.5 s.
			this._fadeAnimation = new DoubleAnimation
			{
				From = 0,
				To = 1,
				AccelerationRatio = 0.2,
				Duration = TimeSpan.FromSeconds(0.5),
			};

			// Grid.Opacity
			grid_recordLight.BeginAnimation(OpacityProperty, _fadeAnimation);

			// Stop Button
			btn_stop.LeftLightAnimation(OpacityProperty, _fadeAnimation);
		}

		private void ShowPopupPlayList(object sender, RoutedEventArgs e)
		{
			// The dialog shares this control's Recorder instance, and ShowDialog blocks until it
			// is closed.
			DSP.View.Player.wnd_recorder wnd = new Player.wnd_recorder(this.recorder);
			wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			wnd.ShowDialog();
			wnd.Topmost = true;
		}

		#endregion @ Methods @

		#region @ ButtonEvent @

		private void Btn_Stop_Click(object sender, RoutedEventArgs e)
		{
			this.StopRecording();
		}

		#endregion @ ButtonEvent @

		#region @ Functions @

		public void Dispose()
		{
			// Capture is stopped before the timers are disposed.
			this.StopRecording();

			_playTimer.Stop(); _playTimer.Dispose();
			_timer.Stop(); _timer.Dispose();
		}

		#endregion @ Functions @
	}
}
