/*
 * Keeps authorization state in static fields shared by all users of the class: a token, a key, two
 * clock readings, a timestamp list and a lock object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace NorriFen
{
    public class Authorization
    {
        static string AccessToken;
        static string MacKey;
        static DateTime ServerTime;
        static DateTime ClientTime;
        static List<long> TimeStampList;
        static object Locker;
        readonly static DateTime NullDateTime = DateTime.MinValue;

        static Authorization instance = null;
        public static Authorization Instance
        {
            get { return instance; }
        }

        static DateTime Now { 
            get{
                // Yields the later of the two clocks; with a client time of 10:00 and a server
                // time of 10:05, it returns 10:05.
                return ClientTime.Subtract(ServerTime) < TimeSpan.Zero ? ServerTime : ClientTime;
                }
        }
    }
}
