using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GALNOTIA.Session;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh headless player for each test, with its saved files in a fresh temp folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// The assemblies whose static fields (singletons, tables, flags, event subscribers) outlive a
        /// test: the game's own scripts and the InControl and I2 replacements. The engine stand-in's
        /// own state is reset by Headless.Reset.
        /// </summary>
        private static readonly Assembly[] STATIC_STATE_ASSEMBLIES =
        {
            typeof(GameManager).Assembly, typeof(InputManager).Assembly, typeof(I2.Loc.LocalizationManager).Assembly
        };

        /// <summary>
        /// The static fields of those assemblies as a fresh process has them, taken before the first test.
        /// </summary>
        private static List<KeyValuePair<FieldInfo, object>> freshStatics;

        protected readonly string tempFolder;

        protected EngineTest()
        {
            Headless.Reset();
            tempFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempFolder);
            Headless.PersistentDataPath = tempFolder;
            InputManager.ResetInternal();
            ResetStatics();
            // Fixed once from persistentDataPath in a player; here each test has its own folder.
            DefaultUser.PATH = tempFolder + Path.DirectorySeparatorChar;
            // Random's state would otherwise carry the draws and seeds of the tests before.
            UnityEngine.Random.InitState(0);
        }

        public virtual void Dispose()
        {
            Headless.Reset();
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }
        }

        /// <summary>
        /// Makes a room built in a test the current room, initialized on the shipped ranch tileset, as the level's
        /// loading makes its rooms.
        /// </summary>
        protected static void MakeCurrentOnRanchTileset(Room room)
        {
            Tileset tileset = UnityEngine.Object.Instantiate(Resources.Load<Tileset>("Tilesets/RanchTileset"));
            tileset.Initialize();
            LevelManager.Instance.Tileset = tileset;
            Utility.Memory.TilesetResource tileset_resource = new Utility.Memory.TilesetResource();
            tileset_resource.SetResource(tileset);
            typeof(LevelManager).GetMethod("SetCurrentRoom", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(LevelManager.Instance, new object[] { room });
            room.Initialize(tileset_resource);
        }

        /// <summary>
        /// Puts every static field of the game and the replacements back to its value before the
        /// first test; a readonly table, which keeps its object, is emptied instead.
        /// </summary>
        private static void ResetStatics()
        {
            if (freshStatics == null)
            {
                freshStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (FieldInfo field in StaticFields())
                {
                    freshStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                }
                return;
            }
            foreach (KeyValuePair<FieldInfo, object> fresh in freshStatics)
            {
                if (!fresh.Key.IsInitOnly)
                {
                    fresh.Key.SetValue(null, fresh.Value);
                }
                else if (fresh.Value is IList list && !list.IsFixedSize && !list.IsReadOnly)
                {
                    list.Clear();
                }
                else if (fresh.Value is IDictionary dictionary && !dictionary.IsReadOnly)
                {
                    dictionary.Clear();
                }
            }
        }

        private static IEnumerable<FieldInfo> StaticFields()
        {
            foreach (Assembly assembly in STATIC_STATE_ASSEMBLIES)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral)
                        {
                            yield return field;
                        }
                    }
                }
            }
        }
    }
}
