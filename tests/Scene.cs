/*
 * Builds test scenes and reads back results. Level resets the static engine, sets the level and
 * adds a GameManager with its panels hidden. Add puts a script on a fresh object and fills its
 * empty public fields. Controls, Story and Near read what the tests assert on.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects as a level's scene would hold them: each engine-typed public field left empty
/// gets a fresh object, and each object has a vehicle controller, a rigidbody, a collider and a
/// first child.
/// </summary>
static class Scene
{
    public static GameManager Level(int level)
    {
        // The reset comes before anything is added, so objects from the previous test are gone.
        Engine.Reset();
        Preferences.Instance.Level = level;
        var manager = Add<GameManager>();
        manager.blinkPanel.SetActive(false);
        manager.gameOverPanel.SetActive(false);
        manager.levelCompletePanel.SetActive(false);
        return manager;
    }

    public static GameObject Object(string name, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.AddComponent<RCC_CarControllerV3>();
        gameObject.AddComponent<Rigidbody>();
        gameObject.AddComponent<BoxCollider>();
        new GameObject("Child0").transform.parent = gameObject.transform;
        return gameObject;
    }

    public static T Add<T>() where T : MonoBehaviour, new()
    {
        var component = Object(typeof(T).Name).AddComponent<T>();
        // Only public instance fields that are still null are filled, so values from the script's
        // own initializers are kept.
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.GetValue(component) != null)
            {
                continue;
            }
            var type = field.FieldType;
            if (type == typeof(string))
            {
                field.SetValue(component, field.Name);
            }
            else if (type == typeof(GameObject))
            {
                field.SetValue(component, Object(field.Name));
            }
            else if (type == typeof(Transform))
            {
                // A Transform field gets a bare object with no components.
                field.SetValue(component, new GameObject(field.Name).transform);
            }
            else if (type.IsSubclassOf(typeof(UnityEngine.Object)) && type.Assembly == typeof(GameObject).Assembly)
            {
                field.SetValue(component, typeof(Component).IsAssignableFrom(type)
                    ? typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(new GameObject(field.Name), null)
                    : Activator.CreateInstance(type));
            }
        }
        return component;
    }

    /// <summary>
    /// Every object from Scene.Object carries this controller.
    /// </summary>
    public static bool Controls(GameObject vehicle) => vehicle.GetComponent<RCC_CarControllerV3>().canControl;

    /// <summary>
    /// A MissionAI must be in the scene.
    /// </summary>
    public static string Story() => UnityEngine.Object.FindObjectOfType<MissionAI>().txtStory.text;

    public static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
}
