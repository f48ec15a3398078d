using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace _util
{
    public class UDebug
    {
        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(string s)
        {
#if _UDEBUG
            Debug.Log(s);
#endif
        }

        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(string format, object arg0)
        {
#if _UDEBUG
            Debug.Log(string.Format(format, arg0) );
#endif
        }

        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(string format, params object[] args)
        {
#if _UDEBUG
            Debug.Log(string.Format(format, args ));
#endif
        }

        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(IFormatProvider provider, string format, params object[] args)
        {
#if _UDEBUG
            Debug.Log(string.Format(provider, format, args ));
#endif
        }

        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(string format, object arg0, object arg1)
        {
#if _UDEBUG
            Debug.Log(string.Format(format, arg0, arg1 ));
#endif
        }

        [System.Diagnostics.Conditional("_UDEBUG")]
        public static void Log(string format, object arg0, object arg1, object arg2)
        {
#if _UDEBUG
            Debug.Log(string.Format(format, arg0, arg1, arg2 ));
#endif
        }
    }

    public class _Util
    {

        public static void Snap(ref float a, float min, float max)
        {
            if (a < min) a = min;
            else if (a > max) a = max;
        }
        public static void Snap(ref double a, double min, double max)
        {
            if (a < min) a = min;
            else if (a > max) a = max;
        }

        public static float Liner(float min, float max, float a, float n, float m)
        {
            if (max == min) return m;

            if(min <= max )Snap(ref a, min, max);
            else Snap(ref a, max, min);

            return n + (m - n) * ((a - min) / (max - min));
        }

        public static double Liner(double min, double max, double a, double n, double m)
        {
            if (max == min) return m;

            if (min <= max) Snap(ref a, min, max);
            else Snap(ref a, max, min);

            return n + (m - n) * ((a - min) / (max - min));
        }

        public static Vector2 Liner(float min, float max, float a, Vector2 n, Vector2 m)
        {
            Vector2 v = n;
            v.x = Liner(min, max, a, n.x, m.x);
            v.y = Liner(min, max, a, n.y, m.y);
            return v;
        }

        public static float smooth(float from, float to, float t)
        {
            float v = from;
            if( t <= 0 )
            {
                v = to;
            }
            else if( from < to )
            {
                v = v + t;
                Snap( ref v, from, to );
            }
            else if (from > to) 
            {
                v = v - t;
                Snap( ref v, to, from );
            }
            return v;
        }
        
        /// <summary>
        /// Linear Value min ~ max , n ~ m
        /// </summary>
        public static Vector3 LinerVector3(float min, float max, float a, Vector3 n, Vector3 m)
        {
            return new Vector3(Liner(min, max, a, n.x, m.x), Liner(min, max, a, n.y, m.y), Liner(min, max, a, n.z, m.z));
        }

        public static bool CheckString(string str, char c1, char c2)
        {
            bool success = true;

            foreach (char c in str)
            {
                if (c1 <= c && c <= c2)
                    continue;

                success = false;

                break;
            }

            return success;
        }

        public static float GetLength(Vector2 spos, Vector2 epos)
        {
            return Vector2.Distance(spos, epos);
        }

        public static bool IsPosToRect(Vector2 pos, Rect box)
        {
            bool success = false;

            if (box.x < pos.x && pos.x < (box.x + box.width) &&
                 box.y < pos.y && pos.y < (box.y + box.height))
            {
                success = true;
            }
            return success;
        }

        public static bool IsRectToRect(Rect boxA, Rect boxB)
        {
            bool success = true;
            if ((boxA.x + boxA.width) < boxB.x || boxA.x > (boxB.x + boxB.width) ||
                (boxA.y + boxA.height) < boxB.y || boxA.y > (boxB.y + boxB.height))
            {
                success = false;
            }
            return success;
        }

        public static Rect GetRectMax(Rect org, Rect max)
        {
            Rect r = org;
            if (r.x > max.x)
                r.xMin = max.x;

            if (r.y > max.y)
                r.yMin = max.y;

            if ((r.x + r.width) < (max.x + max.width))
                r.width = (max.x + max.width) - r.x;

            if ((r.y + r.height) < (max.y + max.height))
                r.height = (max.y + max.height) - r.y;

            return r;
        }

        public static ulong GetPos2ULong(uint x, uint y)
        {
            return (((ulong)x) << 32 | (ulong)y);
        }

        public static int strlen(char[] d, int index, int length)
        {
            int c = 0;

            for (int i = index; i < index + length; ++i)
            {
                if (d[i] == '\0')
                    break;

                c++;
            }
            return c;
        }

        public static int strlen(char[] d)
        {
            int c = 0;

            foreach (char v in d)
            {
                if (v == '\0')
                    break;

                c++;
            }
            return c;
        }

        public static int strlen(string s)
        {
            return strlen(s.ToCharArray());
        }

        public static string Replace(string str )
        {
            if (str == null)
                return string.Empty;

            return str.Replace ( '\\', '\n' );
        }

        public static string StringPopChar(string str)
        {
            return StringPopChar( str, new char[]{ '\\', '\n' });
        }

        public static string StringPopChar(string str , char [] c)
        {
            string s = string.Empty;
            string[] sarray = str.Split(c);
            
            if (sarray == null || sarray.Length == 1)
                s = str;
            else
            {                
                foreach(string temp in sarray)
                {
                    s += temp;
                }
            }

            return s;
        }

        public static string CharToString(char[] arr)
        {
            int cnt = 0;

            foreach (char c in arr)
            {
                if (c == '\0')
                    break;
                cnt++;
            }

            if (cnt > 0 && arr.Length >= cnt)
            {
                char[] newArr = arr;
                arr = new char[cnt];
                System.Array.Copy(newArr, arr, cnt);
            }
            else
            {
                return string.Empty;
            }

            return new string(arr);
        }

        public static string GetStringNumDivision(int num, int len, string c)
        {
            string s = string.Empty;

            Stack<string> q = new Stack<string>();
            int inum = 0;

            int n = num;
            
            do
            {                             
                q.Push ((n % 10).ToString());
                n /= 10;
                inum++;
                
                if (len > 0 && n > 0 && inum == len)
                {
                    q.Push(c);
                    inum = 0;
                }

            } while (n > 0);

            while (q.Count > 0)
            {
                s += q.Pop();
            }

            return s;
        }

        public static string GetTime(uint time)
        {
            return GetTime(time, false);
        }

        public static string GetTime(uint time, bool bzero)
        {
            string s = string.Empty;

            int u = (int)time;
            int sec = 0;

            int min = 0;
            int hour = 0;

            sec = u % 60;
            u /= 60;

            if (bzero || u > 0)
                min = u % 60;

            u /= 60;

            if (bzero || u > 0)
                hour = u;

            if (hour > 0)
                s += hour.ToString() + "h";

            if (min > 0 || hour > 0)
            {
                if (hour > 0)
                    s += min.ToString("D2") + "m";
                else
                    s += min.ToString() + "m";
            }

            if (hour > 0 || min > 0)
                s += sec.ToString("D2") + "s";
            else
                s += sec.ToString() + "s";

            return s;
        }

        public static string GetSecoundTime(int time, bool zero)
        {
            string s = string.Empty;
            Stack<string> q = new Stack<string>();
            int u = time;

            if (u / 60 == 0 && !zero)
            {
                q.Push((u % 60).ToString());
            }
            else
            {
                q.Push((u % 60).ToString("D2"));
                u /= 60;

                if (u / 60 == 0 && !zero)
                {
                    q.Push((u % 60).ToString());
                }
                else
                {
                    q.Push((u % 60).ToString("D2"));
                    u /= 60;

                    if (u > 0)
                        q.Push((u).ToString());
                    else if (zero)
                        q.Push((u).ToString("D2"));
                }
            }

            while (q.Count > 0)
            {
                s += q.Pop();
                if (q.Count > 0)
                    s += ":";
            }

            return s;
		}

        public static string GetMilliTime(long time,bool zero)
        {
            string s = string.Empty;
            Stack<string> q = new Stack<string>();
            long u = time;

            u = u / 10;
            q.Push((u % 100).ToString("D2"));

            u = u / 100;
            q.Push((u % 60).ToString("D2"));

            u = u / 60;
            if (u > 0 || zero)
                q.Push((u % 60).ToString("D2"));

            u = u / 60;

            if (u > 0 || zero)
                q.Push((u).ToString("D2"));

            while (q.Count > 0)
            {
                s += q.Pop();
                if (q.Count > 0)
                    s += ":";
            }

            return s;
		}
        
        public static string GetDateTimeMinute(long time)
        {
            string str = string.Empty;

            DateTime d = GDateTime.GetDateMilliTime( time );

            str += d.Year.ToString( "D2" );
            str += "-";
            str += d.Month.ToString( "D2" );
            str += "-";
            str += d.Day.ToString("D2");
            str += " ";
            str += d.Hour.ToString("D2");
            str += ":";
            str += d.Minute.ToString("D2");

            return str;
        }
        
        public static string GetDateTimeSecond(long time)
        {
            return GetDateTimeSecond( time , "-" , ":" );
        }

        public static string GetDateTimeSecond(long time, string d, string t)
        {
            string str = string.Empty;

            DateTime dt = GDateTime.GetDateMilliTime(time);

            str += dt.Year.ToString("D2");
            str += d;
            str += dt.Month.ToString("D2");
            str += d;
            str += dt.Day.ToString("D2");
            str += " ";
            str += dt.Hour.ToString("D2");
            str += t;
            str += dt.Minute.ToString("D2");
            str += t;
            str += dt.Second.ToString("D2");

            return str;
        }

        public static string GetDateMilliTime(long time)
        {
            string str = string.Empty;

            DateTime d = GDateTime.GetDateMilliTime(time);

            str += d.Year.ToString("D2");
            str += "-";
            str += d.Month.ToString("D2");
            str += "-";
            str += d.Day.ToString("D2");
            str += " ";
            str += d.Hour.ToString("D2");
            str += ":";
            str += d.Minute.ToString("D2");
            str += ":";
            str += d.Second.ToString("D2");
            str += ":";
            str += d.Millisecond.ToString("D2");

            return str;
        }

        public static string GetDateTimeSecondHangul(long time,string Format)
        {
            string str = string.Empty;
            DateTime d = GDateTime.GetDateMilliTime(time);
            str = string.Format(Format,
                                d.Year.ToString(),
                                d.Month.ToString(),
                                d.Day.ToString(),
                                d.Hour.ToString(),
                                d.Minute.ToString(),
                                d.Second.ToString());
            return str;
        }
    }
}
