using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class GUIHelpers
{
    private static GUIHelpers _instance;
    private List<GUIButton> _pressedButtons;
    // valores comuns para escalar os itens da nossa interface de acordo com a resolucao desejada
    // innerScale garante que nenhum item vaze para fora da tela
    public float innerScale { get; private set; }
    // outerScale deve ser usado para dar uma extra para que os itens ocupem toda a tela, pode vazar
    public float outerScale { get; private set; }
    // relacao entre coordenadas do mundo e coordenadas na tela
    public float worldToPixelsRatio { get; private set; }

    public static float defaultScale
    {
        get
        {
            return instance.innerScale;
        }
    }

    /// <summary>
    /// Scales are measured against a 1024x768 layout. On 2048x1536, wScale = hScale = 2. On
    /// 1136x640, wScale = 1.109 and hScale = 0.833, so innerScale = 0.833 and outerScale = 1.109.
    /// </summary>
    public GUIHelpers()
    {
        float wScale = Screen.width / 1024f;
        float hScale = Screen.height / 768f;

        if (wScale > hScale)
        {
            innerScale = hScale;
            outerScale = wScale;
        }
        else
        {
            innerScale = wScale;
            outerScale = hScale;
        }

        // Pixels covered by one world unit along X at the origin; this depends on Camera.main,
        // which must exist when the instance is first built.
        worldToPixelsRatio = (Camera.main.WorldToScreenPoint(Vector3.right) - Camera.main.WorldToScreenPoint(Vector3.zero)).x;
    }


    public static GUIHelpers instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GUIHelpers();
            }

            return _instance;
        }
    }

    // Getters/Setters
    private List<GUIButton> pressedButtons
    {
        get
        {
            if (_pressedButtons == null)
            {
                _pressedButtons = new List<GUIButton>();
            }

            return _pressedButtons;
        }
    }

    /// <summary>
    /// Call this after a resolution or camera change; the cached scales are never recomputed
    /// otherwise.
    /// </summary>
    public void RenewInstance()
    {
        _instance = null;
        _instance = new GUIHelpers();
    }

    /// <summary>
    /// Scaling by 1.2 and shifting by half the growth keeps the button centred; e.g. a width of 100
    /// becomes 120 and x moves left by 10.
    /// </summary>
    public void EnlargeGUIButton(GUIButton sender, object parameters = null)
    {
        pressedButtons.Add(sender);

        Vector2 originalSize = new Vector2(sender.width, sender.height);

        sender.scale *= 1.2f;

        sender.x -= (sender.width - originalSize.x) / 2;
        sender.y -= (sender.height - originalSize.y) / 2;

        // The unboxing cast throws if parameters is null or not an EnumSounds, so this callback
        // must be registered with a sound value.
        if ((EnumSounds)parameters != EnumSounds.NONE)
        {
            SoundObject sound = SoundManager.instance.CreateSound((EnumSounds)parameters, true);
            sound.Play(0f, EaseType.Linear, 0f);
        }
    }

    public void ShrinkGUIButton(GUIButton sender, object parameters = null)
    {
        // Shrinks only buttons that were enlarged, so a MOUSE_EXIT after a MOUSE_UP does not
        // shrink the button twice.
        if (pressedButtons.Contains(sender))
        {
            Vector2 originalSize = new Vector2(sender.width, sender.height);

            sender.scale /= 1.2f;

            sender.x += (originalSize.x - sender.width) / 2;
            sender.y += (originalSize.y - sender.height) / 2;

            pressedButtons.Remove(sender);
        }
    }

    //Adiciona callbacks para que o botão fique maior ao ser pressionado e volte a ficar normal ao ser solto
    public void AddClickFeedbackToButton(GUIButton button, EnumSounds clickSound = EnumSounds.NONE)
    {
        button.AddCallback(new InsaneCallbacks.GUIButtonCallback( EnlargeGUIButton ), GUIEnums.CallbackType.BEGAN, clickSound);

        button.AddCallback(new InsaneCallbacks.GUIButtonCallback( ShrinkGUIButton), GUIEnums.CallbackType.ENDED);
        button.AddCallback(new InsaneCallbacks.GUIButtonCallback( ShrinkGUIButton ), GUIEnums.CallbackType.CANCELED);
    }

    // Versão para vários botões.
    public void AddClickFeedbackToButton(GUIButton[] buttons, EnumSounds clickSound = EnumSounds.NONE)
    {
        for (int i = 0; i < buttons.Length; i++)
            AddClickFeedbackToButton(buttons[i], clickSound);
    }

    // Método para remover os callbacks acima definidos
    public void RemoveClickFeedbackFromButton(GUIButton button)
    {
        // Removes every callback of these types, including ones not added by
        // AddClickFeedbackToButton.
        button.RemoveCallback(GUIEnums.CallbackType.BEGAN);
        button.RemoveCallback(GUIEnums.CallbackType.ENDED);
        button.RemoveCallback(GUIEnums.CallbackType.CANCELED);
    }


    // Versão para vários botões.
    public void RemoveClickFeedbackFromButton(GUIButton[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
            RemoveClickFeedbackFromButton(buttons[i]);
    }
}
