using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts each test on an empty world with its own save folder, and with the game's and the
    /// plugins' static fields as a fresh start of the program has them.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly List<KeyValuePair<FieldInfo, object>> initialStatics =
            Snapshot(typeof(SaveManager).Assembly, typeof(I2.Loc.LocalizationManager).Assembly);

        protected readonly string dataPath;

        protected GameTest()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            EngineLoop.Reset(dataPath);
            foreach (var field in initialStatics)
                field.Key.SetValue(null, field.Value);
            SaveManager.globalSettings = new GlobalSettingsData();
            SaveManager.data = new SaveData(0);
            Application.internetReachability = NetworkReachability.NotReachable;
            UnityEngine.Random.InitState(0);
        }

        // Premium as a buyer has it: the store stand-in's own test call owns the product, and the
        // game's IAP finds its receipt when the store starts.
        protected static void OwnPremium()
        {
            UnityEngine.Purchasing.StoreStandIn.SetOwnedForTest(IAP.goPremiumID);
            IAP.Instance.InitializePurchasing();
            EngineLoop.RunFrames(2);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        static List<KeyValuePair<FieldInfo, object>> Snapshot(params Assembly[] assemblies)
        {
            var fields = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Assembly assembly in assemblies)
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                        continue;
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral)
                            fields.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
                }
            return fields;
        }
    }
}
