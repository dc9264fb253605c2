/*
 * Holds two dialogue lists: SayWnd.Open plays say1, and SayWnd.CheckSay may later play say2.
 */
using System.Collections.Generic;

    public class SayInfo
    {
        public List<SayData> say1;
        public List<SayData> say2;
    }
