/*
 * Drives the shop screen from standard input. After building the scene and showing the screen, it
 * prints the screen's object tree. Each line with at least one word then names a public method on
 * the screen, its top bar or its counting animation. The remaining words are converted to that
 * method's parameter types, the method is invoked and the tree is printed again. Printing walks
 * the transform hierarchy depth first, skipping inactive objects together with their children. It
 * also reports, then clears, the screen the engine was last asked for, so each request appears
 * once.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the shop: loads the scene, shows the screen, then takes each line of standard input as
/// a button press, "Method argument", on a component of the screen's object, and prints what the
/// screen shows after it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        ShopScreen screen = ShopScene.Load();
        screen.OnShow();
        Print(screen);

        // Components are searched in this order, so a method name that exists on both the screen
        // and the top bar reaches the screen.
        Component[] components = { screen, screen.GetComponent<ShopTopBar>(), screen.GetComponent<NumberCountingAnimation>() };
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            MethodInfo method = null;
            Component target = null;
            foreach (Component component in components)
            {
                // GetMethod with only a name finds public methods, static or instance, so
                // non-public members cannot be pressed from input.
                method = component.GetType().GetMethod(words[0]);
                target = component;
                if (method != null)
                    break;
            }
            ParameterInfo[] parameters = method == null ? null : method.GetParameters();
            // The argument count must match exactly: "Foo 3" reaches only a Foo that takes one
            // parameter.
            if (method == null || parameters.Length != words.Length - 1)
            {
                Console.WriteLine("no button calls " + line);
                continue;
            }
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i != parameters.Length; i++)
                arguments[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture);
            method.Invoke(target, arguments);
            Print(screen);
        }
    }

    private static void Print(ShopScreen screen)
    {
        Console.WriteLine("--- screen ---");
        Print(screen.transform, 0);
        if (UFE.requestedScreen != null)
        {
            Console.WriteLine("engine asked for: " + UFE.requestedScreen);
            UFE.requestedScreen = null;
        }
    }

    private static void Print(Transform transform, int depth)
    {
        GameObject gameObject = transform.gameObject;
        if (!gameObject.activeSelf)
            return;
        // Each level of depth adds two spaces, so a grandchild of the root is indented by four.
        string line = new string(' ', 2 * depth) + gameObject.name;
        Text text = gameObject.GetComponent<Text>();
        if (text)
            line += " \"" + text.text + "\"" + ColorOf(text.color);
        Image image = gameObject.GetComponent<Image>();
        if (image)
            line += (image.sprite ? " sprite=" + image.sprite.texture.name : "") + " fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + ColorOf(image.color);
        Button button = gameObject.GetComponent<Button>();
        if (button)
            line += button.interactable ? " [on]" : " [off]";
        Canvas canvas = gameObject.GetComponent<Canvas>();
        if (canvas)
            line += " " + canvas.renderMode + (canvas.worldCamera ? " on " + canvas.worldCamera.name : "");
        Console.WriteLine(line);
        foreach (Transform child in transform)
            Print(child, depth + 1);
    }

    private static string ColorOf(Color color)
    {
        // Pure white prints nothing whatever its alpha; gray prints as " colour=(0.50,0.50,0.50)".
        if (color.r == 1 && color.g == 1 && color.b == 1)
            return "";
        return string.Format(CultureInfo.InvariantCulture, " colour=({0:0.00},{1:0.00},{2:0.00})", color.r, color.g, color.b);
    }
}
