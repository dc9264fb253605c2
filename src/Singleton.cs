/*
 * Gives each type T one shared instance, created by Activator when first used.
 */
using System;

public class Singleton<T>
{
    protected Singleton() { }

    protected static readonly T ms_instance = Activator.CreateInstance<T>();

    public static T instance
    {
        get { return ms_instance; }
    }
}
