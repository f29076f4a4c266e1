/*
 * Builds the settings list by cloning the graphics quality, audio and language module prefabs
 * under the scroll rect's content, in that order. Each clone gets this manager as its
 * moduleManager, which its Scroll needs. In Start, each module receives a copy of the inspector
 * navigation. Its up and down links are replaced by selectables from the nearest active
 * neighbouring modules, or by the outer links at either end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsModuleManager : MonoBehaviour
{

    public SettingsModule languageModule;
    public SettingsModule audioModule;
    public SettingsModule videoModule;
    public SettingsModule graphicsQualityModule;
    public SettingsModule mapControlsModule;

    public ScrollRectEx scrollRect;


    public Navigation navigation;

    protected List<SettingsModule> modules = new List<SettingsModule>();

    void Awake()
    {
        CreateModule(graphicsQualityModule);
        CreateModule(audioModule);
        CreateModule(languageModule);
    }

    void Start()
    {
        UpdateNavigation();
    }

    void UpdateNavigation()
    {
        var nav = navigation;

        if (modules.Count == 0) return;

        // The outer up selectable's down link is pointed at the first module's selectOnDown,
        // joining the element above to the list.
        nav = navigation.selectOnUp.navigation;
        nav.selectOnDown = modules[0].selectOnDown;
        navigation.selectOnUp.navigation = nav;

        for (int i=0; i<modules.Count; i++)
        {
            nav = navigation;

            // For module i, up comes from the previous active module's selectOnUp field and down
            // from the next active module's selectOnDown field; with graphics, audio (inactive)
            // and language, language's up comes from graphics.
            var selectOnUp = FindPreviousActiveItem(i - 1);
            if (selectOnUp != null)
            {
                nav.selectOnUp = selectOnUp.selectOnUp;
            }
            else
            {
                nav.selectOnUp = navigation.selectOnUp;
            }

            var selectOnDown = FindNextActiveItem(i + 1);
            if (selectOnDown != null)
            {
                nav.selectOnDown = selectOnDown.selectOnDown;
            }
            else
            {
                nav.selectOnDown = navigation.selectOnDown;
            }

            modules[i].UpdateNavigation(nav);
        }


    }

    SettingsModule FindNextActiveItem(int index)
    {
        if(index >= modules.Count)
        {
            return null;
        }
        for(int i = index; i < modules.Count; i++)
        {
            if (!modules[i].isActiveAndEnabled) continue;
            return modules[i];
        }
        return null;
    }

    SettingsModule FindPreviousActiveItem(int index)
    {
        if (index < 0)
        {
            return null;
        }
        for (int i = index; i >=0; i--)
        {

            if (!modules[i].isActiveAndEnabled) continue;
            return modules[i];
        }
        return null;
    }

    SettingsModule CreateModule(SettingsModule module)
    {
        // SetParent keeps the world transform by default, so the scale is reset to one after
        // parenting.
        var instance = Instantiate(module.gameObject) as GameObject;
        instance.transform.SetParent(scrollRect.content);
        instance.transform.localScale = Vector3.one;

        var m = instance.GetComponent<SettingsModule>();
        m.moduleManager = this;
        modules.Add(m);

        return m;
    }

    
}
