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
            T instance = default(T);
            try
            {
                Type type = Type.GetType("Aisino.Fwkp.Fplygl.BLL." + TypeName);
                instance = (T)Activator.CreateInstance(type);
                return instance;
            }
            catch
            {
                return instance;
            }
        }
    }
}
