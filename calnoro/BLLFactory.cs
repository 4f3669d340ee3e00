using System;

namespace calnoro
{
    public class BLLFactory
    {
        /// <summary>
        /// Returns default(T) instead of throwing when the type is not found, cannot be created, or
        /// is not a T.
        /// </summary>
        public static T CreateInstant<T>(string TypeName)
        {
            T local = default(T);
            try
            {
                string str = "Aisino.Fwkp.Fplygl.BLL." + TypeName;
                Type type = Type.GetType(str);
                object obj2 = Activator.CreateInstance(type);
                local = (T)obj2;
                return local;
            }
            catch
            {
                return local;
            }
        }
    }
}
