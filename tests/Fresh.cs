using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh start for each test, as a new launch of the game would have: the scene unloaded, every
    /// static of the game and the stand-ins back to its initial value, and a new save file.
    /// </summary>
    public static class Fresh
    {
        public static string NewSaveFile()
        {
            return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
        }

        /// <summary>Resets the process; the save file is kept when given (a restart on the same save).</summary>
        public static void Reset(string saveFile = null)
        {
            Engine.Unload();
            foreach (var assembly in new[] { typeof(GameData).Assembly, typeof(Engine).Assembly })
            {
                var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
                foreach (var type in types)
                {
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                foreach (var type in types)
                {
                    if (type.TypeInitializer != null) RunCctor(type.TypeInitializer);
                }
            }
            PlayerPrefs.FilePath = saveFile ?? NewSaveFile();
        }

        static void RunCctor(System.Reflection.ConstructorInfo cctor)
        {
            var dm = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, typeof(Fresh).Module, true);
            var il = dm.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Ldc_I8, (long)cctor.MethodHandle.GetFunctionPointer());
            il.Emit(System.Reflection.Emit.OpCodes.Conv_I);
            il.EmitCalli(System.Reflection.Emit.OpCodes.Calli, System.Reflection.CallingConventions.Standard, null, null, null);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }

        /// <summary>A new launch with the tutorial already played on this save, and what else the
        /// save is given first.</summary>
        public static Session LaunchAfterTutorial(Action save = null)
        {
            Reset();
            PlayerPrefs.SetInt("has_show_tutorial", 1);
            if (save != null) save();
            return Launch();
        }

        /// <summary>Runs the player's commands (each tapped or typed path must exist) and gives what was
        /// reported meanwhile.</summary>
        public static List<string> Do(Session session, params string[] commands)
        {
            int from = Engine.Reports.Count;
            foreach (var command in commands)
            {
                var parts = command.Split(' ');
                if (parts[0] == "tap" || parts[0] == "type") Assert.NotNull(Session.Resolve(parts[1]));
                session.Execute(command);
            }
            return Engine.Reports.Skip(from).ToList();
        }

        public static string Text(string path)
        {
            return Session.Resolve(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        /// <summary>Loads the main scene through the host as the start does.</summary>
        public static Session Launch()
        {
            var session = new Session(TextWriter.Null);
            session.Start();
            return session;
        }
    }
}
