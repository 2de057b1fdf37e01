/*
 * Holds a meter file's contents, and GetSingleton returns one static instance. The tests put the
 * unit row first in DataContent, followed by the records.
 */
using System;
using System.Collections.Generic;

namespace DT_171H.data
{
    //what a .IMTR meter file holds
    [Serializable]
    public class ClassSerialize
    {
        private static ClassSerialize singleton = new ClassSerialize();

        public static ClassSerialize GetSingleton()
        {
            return singleton;
        }

        public List<string[]> DataContent;
        public int DataNum;
        public string DataTime;
    }
}
