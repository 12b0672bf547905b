/*
 * Gives a plain C# class T one lazily created static instance. The first Instance() call uses
 * reflection to invoke T's parameterless non-public constructor, so T can keep that constructor
 * private.
 */
using System;
using System.Reflection;

namespace ClassSingleton
{
    /// <summary>
    /// 通用静态无监控单例
    /// </summary>
    public abstract class CSingletn<T> where T:CSingletn<T>
    {
        protected static T instance = null;
        protected CSingletn() { }

        public static T Instance()
        {
            if(instance == null)
            {
                // Only non-public constructors are searched, so a T whose parameterless
                // constructor is public throws here.
                ConstructorInfo[] ctors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
                ConstructorInfo ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);

                if(ctor == null)
                    throw new Exception("Non-public ctor() not found!");

                instance = ctor.Invoke(null) as T;
            }
            return instance;
        }
    }

}
