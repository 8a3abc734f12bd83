/*
 * Holds global game events as static delegates that any code subscribes to with += and fires
 * through the matching Dispatch_ method. Each dispatcher checks for null first, so firing an event
 * nobody listens to does nothing. Handlers run in subscription order, and an exception in one of
 * them stops the rest. The fields are public, so any code can also overwrite or clear a whole
 * subscriber list with plain assignment.
 */
using System;

internal static class EventCenter
{
    public static Action<int> onLevelUp;
    public static Action<int> onInteractionEleChange;
    public static Action<AbsItem> onAddItem;
    public static Action<int> onUsedItem;
    public static Action<int> onTaskStartProceed;
    public static Action<int> onTaskFinish;
    public static Action<int> onMonsterDead;
    public static Action onSetShortcutKey;
    public static Action onEnterWorld;
    public static Action<int> onEventFinish;

    public static Action onCustomKeyChange; //用于代码一处设置两次监听同一个按键时清除UI显示


    /// <summary>
    /// The null check is needed because a delegate field with no subscribers is null, and invoking
    /// it would throw.
    /// </summary>
    public static void Dispatch_onLevelUp(int newLevel)
    {
        if (onLevelUp != null)
        {
            onLevelUp(newLevel);
        }
    }

    public static void Dispatch_onInteractionEleChange(int eleId)
    {
        if (onInteractionEleChange != null)
        {
            onInteractionEleChange(eleId);
        }
    }

    public static void Dispatch_onAddItem(AbsItem item)
    {
        if (onAddItem != null)
        {
            onAddItem(item);
        }
    }

    public static void Dispatch_onUsedItem(int sid)
    {
        if (onUsedItem != null)
        {
            onUsedItem(sid);
        }
    }

    public static void Dispatch_onTaskStartProceed(int sid)
    {
        if (onTaskStartProceed != null)
        {
            onTaskStartProceed(sid);
        }
    }

    public static void Dispatch_onTaskFinish(int sid)
    {
        if (onTaskFinish != null)
        {
            onTaskFinish(sid);
        }
    }

    public static void Dispatch_onMonsterDead(int sid)
    {
        if (onMonsterDead != null)
        {
            onMonsterDead(sid);
        }
    }

    public static void Dispatch_onSetShortcutKey()
    {
        if (onSetShortcutKey != null) {
            onSetShortcutKey();
        }
    }

    public static void Dispatch_onEnterWorld()
    {
        if (onEnterWorld != null) {
            onEnterWorld();
        }
    }

    public static void Dispatch_onEventFinish(int id)
    {
        if (onEventFinish != null)
        {
            onEventFinish(id);
        }
    }

    public static void Dispatch_onCustomKeyChange()
    {
        if (onCustomKeyChange != null)
        {
            onCustomKeyChange();
        }
    }
}
