using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DT_171H.data
{
    //a .IMTR meter file may only hold a ClassSerialize and its lists of strings
    public class ClassSerializeBinder : SerializationBinder
    {
        private static readonly Type[] meterTypes = { typeof(ClassSerialize), typeof(List<string[]>), typeof(string[][]), typeof(string[]) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type type in meterTypes)
            {
                if (type.FullName == typeName)
                {
                    return type;
                }
            }
            throw new SerializationException("Files format error!");
        }
    }
}
