using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Clears the stand-in's world, the saved settings and the scripts' static state before each test.
public abstract class World
{
    // The scripts' static fields as they start; a singleton made by its initializer is made anew.
    static readonly Dictionary<FieldInfo, object> start = typeof(RollCubeNew).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public); })
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

    protected World()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(1);
        foreach (var (f, value) in start)
            f.SetValue(null, value != null && f.FieldType == f.DeclaringType ? System.Activator.CreateInstance(f.FieldType, true) : value);
    }
}
