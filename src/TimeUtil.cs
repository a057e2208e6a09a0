using UnityEngine;
using System;
using System.Globalization;

namespace Saga
{
    /// <summary>
    /// UnixTimeのやり取りを行うクラス
    /// </summary>
    public static class TimeUtil
    {

        static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        static double differenceFromServerTimeMS = 0;

        [Obsolete("UTC以外使う必要はあまりないです")]
        public static DateTime Now
        {
            get { return DateTime.Now.AddMilliseconds(differenceFromServerTimeMS); }
        }
        public static DateTime UtcNow
        {
            get { return DateTime.UtcNow.AddMilliseconds(differenceFromServerTimeMS); }
        }

        // クライアント端末の時間と、サーバ端末の時間の、差のミリ秒を取る
        public static void SyncTime(long _clientTimeBefore, long _ServerTime, long _clientTimeAfter)
        {
            // 取得時に時間がずれるので、通信にかかっただろうと思われるをミリ秒を計算
            long networkPingMS = _clientTimeAfter - _clientTimeBefore;

            // サーバから時刻がきた、ということは最初に半分時間がかかったことになる。
            // pingが高いと正確性がなくなる。
            DateTime serverNowWithTransitMS = UNIX_EPOCH.AddMilliseconds(_ServerTime + (networkPingMS / 2));
            differenceFromServerTimeMS = (serverNowWithTransitMS - DateTime.UtcNow).TotalMilliseconds;
        }

        /**
         * 秒数から「HH:mm:ss」の文字列を取得します
         * @params _second 秒数
         * @return 時間文字列
         */
        public static string TimeHMS(int _second)
        {
            var hour = _second / 3600;
            var minute = (_second / 60) % 60;
            var second = _second % 60;

            var result = string.Empty;
            if (hour != 0)
            {
                result = hour + "H";
            }
            if (minute != 0)
            {
                result = result + minute + "M";
            }
            if (second != 0)
            {
                result = result + second + "S";
            }
            return result;
        }

        /**
         * 秒数から「2分前に活動」のような文字列取得します
         * @params _second 秒数
         * @return 秒数の文字列
         */
        public static string SecondsToStringTimeAgo(long _second, bool _limitDate = false)
        {
            string result = string.Empty;
            if (_second < 3600)
            {//何分前
                result = string.Format(I18n.Instance.t("minutes_ago"), _second / 60);
            }
            else if (_second < 1 * 24 * 60 * 60)
            {//何時間前
                result = string.Format(I18n.Instance.t("hours_ago"), _second / 3600);
            }
            else
            {//何日前
                long day = _second / (1 * 24 * 60 * 60);
                if (_limitDate && day >= 14)
                {
                    result = string.Format(I18n.Instance.t("days_ago_more_over"), 14);
                }
                else
                {
                    result = string.Format(I18n.Instance.t("days_ago"), day);
                }
            }
            return result;
        }

        /**
         * 秒数から「あと1分」のような文字列取得します
         * @params _second 秒数
         * @return 秒数の文字列
         */
        public static string SecondsToStringTimeRemaining(int _second)
        {
            string result = string.Empty;
            if (_second < 3600)
            {//あと何分
                result = string.Format(I18n.Instance.t("minutes_remain"), _second / 60);
            }
            else if (_second < 1 * 24 * 60 * 60)
            {//あと何時間
                result = string.Format(I18n.Instance.t("hours_remain"), _second / 3600);
            }
            else
            {//あと何日
                result = string.Format(I18n.Instance.t("days_remain"), _second / (1 * 24 * 60 * 60));
            }
            return result;
        }

        /// <summary>
        /// 秒数から３０：００：００に変換します
        /// </summary>
        public static string SecondsToFormatString(int _seconds)
        {
            return (_seconds / 3600).ToString("00")
                    + ":" + ((_seconds / 60) % 60).ToString("00")
                    + ":" + (_seconds % 60).ToString("00");
        }

        //UnixTime→DateTimeに変換する
        public static DateTime GetDateTime(long _unixtime)
        {

            return DateTime.SpecifyKind(UNIX_EPOCH.AddSeconds(_unixtime), DateTimeKind.Utc);
        }

        //DateTime→UnixTimeに変換する
        public static long GetUnixTime(DateTime _datetime)
        {
            // サーバへ送る場合、必ずUTC(世界標準時間)基準に直す
            _datetime = _datetime.ToUniversalTime();
            return (long)(_datetime - UNIX_EPOCH).TotalSeconds;
        }

        // DateTime型とunixtimeを比較して何秒経っているか求める
        public static int GetSpendSeconds(DateTime _base, long _datetime)
        {
            return (int)((long)(_base.ToUniversalTime() - UNIX_EPOCH).TotalSeconds - _datetime);
        }

        // DateTime型と日時文字列を比較して何秒経っているか求める
        public static int GetSpendSeconds(DateTime _base, string _datetime)
        {
            DateTime target = DateTime.ParseExact(_datetime, "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            return (int)(_base.ToUniversalTime() - target).TotalSeconds;
        }

        // タイムゾーンの文字列IDから、タイムゾーンのRowOffset秒数を求める。
        // SummerTimeが発生しているタイムゾーンもIDが違う。
        // @result タイムゾーンのRowOffset秒数
        public static int GetTimeZoneRawOffsetSecond(string ID)
        {
            int rawOffset = 0;
#if UNITY_ANDROID && !UNITY_EDITOR
			
			try{
				using( AndroidJavaObject nativeHelper = new AndroidJavaObject( "jp.co.atm.vcon.NativeHelper") )
				{
					// GetTimeZoneRawOffset は、ミリ秒なので秒に変換してから返す
					rawOffset = nativeHelper.CallStatic<int>("GetTimeZoneRawOffset",ID ) / 1000;
				}
			} catch(System.Exception ){
			}
#endif
            return rawOffset;
        }


        /// <summary>
        /// UTC基準の時間から端末ローカルの時間
        /// </summary>
        public static string ToLocalTimeString(DateTime _utctime, string _format = null)
        {
            if (!string.IsNullOrEmpty(_format))
            {
                return _utctime.ToLocalTime().ToString(_format);
            }
            else
            {
                return _utctime.ToLocalTime().ToString("M/d HH:mm");
            }
        }

        /// <summary>
        /// UTCのタイムゾーンのためのフォーマット
        /// </summary>
        public static string ToUtcTimeString(DateTime _utctime, string _format = null)
        {
            string strTime = string.Empty;
            if (!string.IsNullOrEmpty(_format))
            {
                strTime = _utctime.ToString(_format);
            }
            else
            {
                strTime = _utctime.ToString("M-d HH:mm");
            }
            return strTime + " UTC";
        }

    }

}
