using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests
{
    // The game's static fields outlive a test (in Unity they live as long as the process). Their values as the test run
    // starts are kept, and a test that ran the game puts them back, so the next test does not meet the last one's game.
    public static class GameStatics
    {
        private static readonly List<KeyValuePair<FieldInfo, object>> Start = new List<KeyValuePair<FieldInfo, object>>();

        [ModuleInitializer]
        internal static void Keep()
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(flags).Where(f => !f.IsLiteral && !f.IsInitOnly))
                {
                    Start.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                }
            }
        }

        public static void Reset()
        {
            foreach (var field in Start)
            {
                field.Key.SetValue(null, field.Value);
            }
        }
    }
}
