/*
 * Runs a flip-clock window with a weather panel. The clock digits are shown as images named after
 * each digit that TimeFormater gives. A one-second timer watches for the minute to change and then
 * restarts a 50 ms timer, which plays roll frames 0 to 21 and redraws the digits on the last
 * frame. The city comes from AppConfigHelper, or later from the wMessageBox dialog. GetWeather
 * runs WeatherPusher.FetchWeather on a worker thread and then hands RefreshWeather to the UI
 * thread, which reads Pusher.FiveDays to fill the icons, texts and tooltips.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using FenleFen;
using System.Threading;
using System.Windows.Media.Animation;

namespace FenleFen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 属性声明
        /// <summary>
        /// Stores the minute of the last flip as a string, such as "7" or "42". dtJudgeTime_Tick
        /// compares it with the current minute every second.
        /// </summary>
        public string LastTime;
        private string _City;

        /// <summary>
        /// The setter only stores a new value and triggers nothing else. GetWeather and
        /// RefreshWeather read this value at the moment they run.
        /// </summary>
        public string City
        {
            get { return _City; }
            set
            {
                if (value != _City)
                {
                    _City = value;
                }
            }
        }
        /// <summary>
        /// 更改标记 ，以便确定是否应更改配置文件
        /// </summary>
        public bool IsChanged = false;
        /// <summary>
        /// 判断时间是否有变化
        /// </summary>
        public DispatcherTimer dtJudgeTime = new DispatcherTimer();
        /// <summary>
        /// Drives the roll animation, showing one frame on each tick. It is started at launch and
        /// again on every minute change.
        /// </summary>
        public DispatcherTimer dtImageFlip = new DispatcherTimer();
        /// <summary>
        /// 图片翻转动画计数
        /// </summary>
        public int count = 0;
        #endregion
        /// <summary>
        /// 天气获取器
        /// </summary>
        public WeatherPusher Pusher = new WeatherPusher();

        /// <summary>
        /// A delegate with no parameters, so Dispatcher.Invoke can call RefreshWeather on the UI
        /// thread.
        /// </summary>
        private delegate void DelegateRefreshWeather();

        public MainWindow()
        {
            InitializeComponent();
            // Shows the starting digits before any flip. FormatTime(1..4) returns one character
            // each; at 09:05 that is "0", "9", "0", "5", so the images are 0.png, 9.png, 0.png and
            // 5.png.
            iHourLeft.Source = new BitmapImage(new Uri
                ("/FenleFen;component/Images/Timer/" + TimeFormater.FormatTime(1) + ".png", UriKind.Relative));
            iHoutRight.Source = new BitmapImage(new Uri
                ("/FenleFen;component/Images/Timer/" + TimeFormater.FormatTime(2) + ".png", UriKind.Relative));
            iMinuteLeft.Source = new BitmapImage(new Uri
                ("/FenleFen;component/Images/Timer/" + TimeFormater.FormatTime(3) + ".png", UriKind.Relative));
            iMinuteRight.Source = new BitmapImage(new Uri
                ("/FenleFen;component/Images/Timer/" + TimeFormater.FormatTime(4) + ".png", UriKind.Relative));

            // The flip timer starts right away, so one full roll plays at launch and ends by
            // redrawing the digits.
            dtImageFlip.Tick += new EventHandler(dtImageFlip_Tick);            
            dtImageFlip.Interval = TimeSpan.FromMilliseconds(50);    //翻动的速度
            dtImageFlip.Start();

            ShowInTaskbar = false;
            // The settings folder is the process's current directory, which can differ from the
            // folder holding the executable.
            AppConfigHelper Helper = new AppConfigHelper(System.IO.Directory.GetCurrentDirectory());
            City = Helper.GetDefaultCity();
            // Takes the current minute so the flip timer only starts again when the minute
            // actually changes.
            LastTime = DateTime.Now.Minute.ToString();
            dtJudgeTime.Tick += new EventHandler(dtJudgeTime_Tick);
            dtJudgeTime.Interval = TimeSpan.FromSeconds(1);
            dtJudgeTime.Start();
            // Fetches the weather on its own thread so the window does not wait for the download.
            // RefreshWeather is marshalled back through the Dispatcher.
            Thread thread = new Thread(new ThreadStart(GetWeather));
            thread.Start();
        }
        public void GetWeather()
        {
            try
            {
                // The download and parsing run on this worker thread. Only RefreshWeather touches
                // WPF controls, so only that call goes through Dispatcher.Invoke, which blocks
                // this thread until the UI thread has run it at SystemIdle priority.
                Pusher.FetchWeather(City);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
                    new DelegateRefreshWeather(RefreshWeather));

            }
            catch (Exception ex)
            {
                // Nothing handles an exception on this thread, so it is shown, not rethrown.
                MessageBox.Show(ex.Message);
            }

        }



        public void RefreshWeather()
        {
            // The city name is shown before the check, so it appears even when no weather was
            // found.
            tbCity.Text = City;
            // A city the page doesn't know leaves every condition empty, and no image is named "D.png".
            if (Pusher.FiveDays[0].dCondition == "")
            {
                MessageBox.Show("未找到" + City + "的天气！");
                return;
            }
            // Hours 7 to 17 count as day. For example, 6:59 and 18:00 use the night branch, and
            // 7:00 uses the day branch.
            int hour = TimeFormater.FormatInt(1);
            #region 显示天气图片
                if (hour < 18 && hour > 6)
                {
                    // The image path is the condition text followed by "D.png", so a condition "C"
                    // loads Images/Weather/CD.png. RemoveTo has already cut any text before "到".
                    iWeatherCondition.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[0].dCondition + "D.png", UriKind.Relative));
                    tbWeatherCondition.Text = Pusher.FiveDays[0].day + "  " + Pusher.FiveDays[0].dCondition;
                    tbWeek.Text = ConvertWeek.ReturnWeekCN();
                    tbTemperature.Text = Pusher.FiveDays[0].dTemperature;
                    iWeatherCondition.ToolTip = Pusher.FiveDays[0].dCondition;

                    //第一天的天气
                    iDay01.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[0].dCondition + "D.png", UriKind.Relative));
                    // Each forecast row shows the night temperature, then "/", then the day
                    // temperature, in both branches. Only the icons, the tooltips and the headline
                    // temperature change between day and night.
                    tbDay01.Text = Pusher.FiveDays[0].nTemperature + "/" + 
                        Pusher.FiveDays[0].dTemperature;
                    iDay01.ToolTip = Pusher.FiveDays[0].dCondition;
                    //第二天的天气
                    iDay02.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[1].dCondition + "D.png", UriKind.Relative));
                    tbDay02.Text = Pusher.FiveDays[1].nTemperature + "/" + 
                        Pusher.FiveDays[1].dTemperature;
                    iDay02.ToolTip=Pusher.FiveDays[1].dCondition;
                    //第三天的天气
                    iDay03.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[2].dCondition + "D.png", UriKind.Relative));
                    tbDay03.Text = Pusher.FiveDays[2].nTemperature + "/" +
                        Pusher.FiveDays[2].dTemperature;
                    iDay03.ToolTip=Pusher.FiveDays[2].dCondition;
                    //第四天的天气
                    iDay04.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[3].dCondition + "D.png", UriKind.Relative));
                    tbDay04.Text = Pusher.FiveDays[3].nTemperature + "/" + 
                        Pusher.FiveDays[3].dTemperature;
                    iDay04.ToolTip=Pusher.FiveDays[3].dCondition;
                    //第五天的天气
                    iDay05.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[4].dCondition + "D.png", UriKind.Relative));
                    tbDay05.Text = Pusher.FiveDays[4].nTemperature + "/" + 
                        Pusher.FiveDays[4].dTemperature;
                    iDay05.ToolTip = Pusher.FiveDays[4].dCondition;

                }
                else
                {
                    #region 夜晚
                    // At night, the headline uses the night label, the night condition with an
                    // "N.png" image, and the night temperature.
                    iWeatherCondition.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[0].nCondition + "N.png", UriKind.Relative));
                    tbWeatherCondition.Text = Pusher.FiveDays[0].night + "  " + Pusher.FiveDays[0].nCondition;
                    tbWeek.Text=ConvertWeek.ReturnWeekCN();
                    tbTemperature.Text = Pusher.FiveDays[0].nTemperature;
                    iWeatherCondition.ToolTip = Pusher.FiveDays[0].nCondition;

                    //第一天的天气
                    iDay01.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[0].nCondition + "N.png", UriKind.Relative));
                    tbDay01.Text = Pusher.FiveDays[0].nTemperature + "/" + 
                        Pusher.FiveDays[0].dTemperature;
                    iDay01.ToolTip = Pusher.FiveDays[0].nCondition;
                    //第二天的天气
                    iDay02.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[1].nCondition + "N.png", UriKind.Relative));
                    tbDay02.Text = Pusher.FiveDays[1].nTemperature + "/" + 
                        Pusher.FiveDays[1].dTemperature;
                    iDay02.ToolTip=Pusher.FiveDays[1].nCondition;
                    //第三天的天气
                    iDay03.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[2].nCondition + "N.png", UriKind.Relative));
                    tbDay03.Text = Pusher.FiveDays[2].nTemperature + "/" +
                        Pusher.FiveDays[2].dTemperature;
                    iDay03.ToolTip=Pusher.FiveDays[2].nCondition;
                    //第四天的天气
                    iDay04.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[3].nCondition + "N.png", UriKind.Relative));
                    tbDay04.Text = Pusher.FiveDays[3].nTemperature + "/" +
                        Pusher.FiveDays[3].dTemperature;
                    iDay04.ToolTip=Pusher.FiveDays[3].nCondition;
                    //第五天的天气
                    iDay05.Source = new BitmapImage(
                    new Uri("/FenleFen;component/Images/Weather/" + Pusher.FiveDays[4].nCondition + "N.png", UriKind.Relative));
                    tbDay05.Text = Pusher.FiveDays[4].nTemperature + "/" + 
                        Pusher.FiveDays[4].dTemperature;
                    iDay05.ToolTip = Pusher.FiveDays[4].nCondition;
                    #endregion

                }
            #endregion
        }

        /// <summary>
        /// Runs every second. When the minute text changes, both roll images are reset to frame 0
        /// and made visible, LastTime is updated, and the flip animation is restarted.
        /// </summary>
        private void dtJudgeTime_Tick(object sender, EventArgs e)
        {
            
            if (LastTime != DateTime.Now.Minute.ToString())
            {
                iLeftRoll.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/Roll/"
                    + "0" + ".png", UriKind.Relative));
                iRightRoll.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/Roll/"
                    + "0" + ".png", UriKind.Relative));
                iLeftRoll.Visibility = System.Windows.Visibility.Visible ;
                iRightRoll.Visibility = System.Windows.Visibility.Visible ;
                LastTime = DateTime.Now.Minute.ToString();
                // count is already 0 here, because the previous roll set it back to 0 when it
                // finished at frame 21.
                dtImageFlip.Start();

            }
        }

        /// <summary>
        /// DragMove moves the window while the left button is held down. WPF only allows it when
        /// the left button is pressed, which is what the check ensures.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Each tick shows frame count on both roll images. Ticks with count 0 to 20 show that
        /// frame and increase count. The tick that shows frame 21 hides the roll and cover images,
        /// redraws all four digits, resets count and stops the timer. That makes 22 ticks, about
        /// 1.1 s at 50 ms.
        /// </summary>
        private void dtImageFlip_Tick(object sender, EventArgs e)
        {
            iLeftRoll.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/Roll/"
            + count.ToString() + ".png", UriKind.Relative));
            iRightRoll.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/Roll/"
            + count.ToString() + ".png", UriKind.Relative));
            if (count == 21)
            {

                iLeftCoverUp.Visibility = System.Windows.Visibility.Hidden ;
                iLeftCoverDown.Visibility = System.Windows.Visibility.Hidden;
                iLeftRoll.Visibility = System.Windows.Visibility.Hidden;
                iRightRoll.Visibility = System.Windows.Visibility.Hidden;

                iHourLeft.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/"
                    + TimeFormater.FormatTime(1) + ".png", UriKind.Relative));
                iHoutRight.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/"
                    + TimeFormater.FormatTime(2) + ".png", UriKind.Relative));
                iMinuteLeft.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/"
                    + TimeFormater.FormatTime(3) + ".png", UriKind.Relative));
                iMinuteRight.Source = new BitmapImage(new Uri("/FenleFen;component/Images/Timer/"
                    + TimeFormater.FormatTime(4) + ".png", UriKind.Relative));
                count = 0;
                dtImageFlip.Stop();

            }
            else
            {
                count++;
            }
        }

        /// <summary>
        /// A double-click anywhere on the window closes the application.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void tbCity_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Compares two MouseButtonState values: the state of the button that raised the event
            // and the state of the right button. A right press makes both Pressed, which opens the
            // city dialog.
            if (e.ButtonState == e.RightButton)
            {
                wMessageBox wmbCity = new wMessageBox();
                // Topmost is turned off while the modal dialog is open so this window does not
                // stay above it. It is turned on again after the dialog closes, whatever the
                // result.
                this.Topmost = false;
                // ShowDialog returns a bool?, and only true applies the new city. The weather is
                // then fetched again on a new thread, the same way as at startup.
                if (wmbCity.ShowDialog() == true)
                {
                    City = wmbCity.City;
                    Thread UpdateData = new Thread(new ThreadStart(GetWeather));
                    UpdateData.Start();
                }
                this.Topmost = true;
            }
        }

        private void iWeatherCondition_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The same kind of check as in tbCity_MouseDown, this time against the left button. It
            // opens the About window as a modal dialog.
            if (e.ButtonState == e.LeftButton)
            {
                About abt = new About();
                abt.ShowDialog();
            }
        }

    }
}
