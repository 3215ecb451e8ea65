// Stand-in for EZ GUI (global namespace): panel managers that bring in and dismiss named, indexed
// panels; buttons that call a method by name, with input and drag-drop delegates; text, slider and
// progress bar values. Only the members the game's scripts call, plus what the host needs to press,
// drag and print them. No drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);

public enum EZDragDropEvent { Begin, Update, Dropped, Cancelled, CancelDone }

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }
    public INPUT_EVENT evt;
    public RaycastHit hitInfo;
}

public struct EZDragDropParams
{
    public EZDragDropEvent evt;
    public IUIObject dragObj;
    public EZDragDropParams(EZDragDropEvent evt, IUIObject dragObj) { this.evt = evt; this.dragObj = dragObj; }
}

public interface IEZDragDrop
{
    bool DropHandled { get; set; }
    void CancelDrag();
}

public interface IUIObject : IEZDragDrop
{
    GameObject gameObject { get; }
    void SetInputDelegate(EZInputDelegate del);
}

public class UIPanelBase : MonoBehaviour
{
    public int index;
    public bool Shown { get; internal set; }
}

public class UIPanel : UIPanelBase { }

public class UIPanelManager : MonoBehaviour
{
    UIPanelBase current;
    public UIPanelBase CurrentPanel => current;
    public IEnumerable<UIPanel> Panels => GetComponentsInChildren(typeof(UIPanel)).Cast<UIPanel>().Where(p => p.transform.parent == transform || p.gameObject == gameObject);

    public void BringIn(UIPanel panel)
    {
        if (current != null && current != panel) current.Shown = false;
        current = panel;
        if (panel != null) panel.Shown = true;
    }
    public void BringIn(string panelName) => BringIn(Find(p => p.name == panelName, panelName));
    public void BringIn(int panelIndex) => BringIn(Find(p => p.index == panelIndex, "index " + panelIndex));
    public void BringInImmediate(string panelName) => BringIn(panelName);
    public void BringInImmediate(int panelIndex) => BringIn(panelIndex);
    public void Dismiss()
    {
        if (current != null) current.Shown = false;
        current = null;
    }
    public void DismissImmediate() => Dismiss();
    UIPanel Find(System.Func<UIPanel, bool> match, string what)
    {
        var p = Panels.FirstOrDefault(match);
        if (p == null) Debug.LogError($"UIPanelManager {name}: no panel {what}");
        return p;
    }
}

public class UIManager
{
    public static readonly UIManager instance = new UIManager();
    internal int hitFrame = -1;
    public bool DidAnyPointerHitUI() => hitFrame == Engine.FrameCount;
}

public class SpriteText : MonoBehaviour
{
    public string Text = "";
    public Color color = Color.white;
    public bool pixelPerfect;
    public float characterSize = 1f;
}

public class UIProgressBar : MonoBehaviour
{
    public float Value;
    public bool IsHidden { get; private set; }
    public void Hide(bool hide) => IsHidden = hide;
}

public class UISlider : MonoBehaviour
{
    public float Value;
}

public class UIButton : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public bool isDraggable;
    public bool IsHidden { get; private set; }
    public bool DropHandled { get; set; }
    public bool IsDragging { get; private set; }
    EZInputDelegate inputDelegates;
    EZDragDropDelegate dragDropDelegates;

    public void Hide(bool hide) => IsHidden = hide;
    public void AddInputDelegate(EZInputDelegate del) => inputDelegates += del;
    public void SetInputDelegate(EZInputDelegate del) => inputDelegates = del;
    public void AddDragDropDelegate(EZDragDropDelegate del) => dragDropDelegates += del;

    void SendInput(POINTER_INFO.INPUT_EVENT evt)
    {
        var ptr = new POINTER_INFO { evt = evt, hitInfo = new RaycastHit { point = transform.position } };
        inputDelegates?.Invoke(ref ptr);
    }
    void DragDrop(EZDragDropEvent evt, IUIObject dragObj) => dragDropDelegates?.Invoke(new EZDragDropParams(evt, dragObj));

    /// <summary>A tap, as the host's press command makes it: pressed this frame, then released on the next,
    /// where the method by name is called.</summary>
    public void Tap()
    {
        UIManager.instance.hitFrame = Engine.FrameCount;
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
        Engine.NextFrame(() =>
        {
            UIManager.instance.hitFrame = Engine.FrameCount;
            SendInput(POINTER_INFO.INPUT_EVENT.TAP);
            if (scriptWithMethodToInvoke != null && methodToInvoke != "" && !Engine.CallMessage(scriptWithMethodToInvoke, methodToInvoke, null))
                Debug.LogError($"{name}: {scriptWithMethodToInvoke.GetType().Name} has no method {methodToInvoke}");
        });
    }

    Vector3 dragStart;

    /// <summary>
    /// Drags this button onto another: pressed and carried there this frame, dropped at the start
    /// of the next, unless the drag was cancelled meanwhile. A drop nobody handles is cancelled: the
    /// button goes back to where the drag began.
    /// </summary>
    public void DragOnto(UIButton target)
    {
        UIManager.instance.hitFrame = Engine.FrameCount;
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
        if (!isDraggable) { SendInput(POINTER_INFO.INPUT_EVENT.RELEASE_OFF); return; }
        IsDragging = true;
        DropHandled = false;
        dragStart = transform.position;
        transform.position = target.transform.position;
        Engine.NextFrame(() =>
        {
            if (!IsDragging) return;
            target.DragDrop(EZDragDropEvent.Dropped, this);
            SendInput(POINTER_INFO.INPUT_EVENT.RELEASE_OFF);
            if (!DropHandled) CancelDrag();
        });
    }

    public void CancelDrag()
    {
        if (!IsDragging) return;
        IsDragging = false;
        if (!DropHandled) transform.position = dragStart;
        DragDrop(EZDragDropEvent.CancelDone, this);
    }
}
