/*
 * Global publish/subscribe hub keyed by EventMessageType. Receivers register callbacks,
 * FireEventHandler invokes every callback stored for a type in registration order with one shared
 * parameters object, and CleanSelfEventHanler drops a single receiver's callbacks. All state lives
 * in one static dictionary, so registrations outlive scenes until they are removed or cleared.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件系统的设计思想参考自NSNotificationCenter这个类库（NSNotificationCenter开源）。事件优先级等。
/// </summary>
public class EventDispatcher
{
    /// <summary>  
    /// 核心数据结构.由EventMessageType 和 对应的回调链表组成 每个回调链表中包含 一个接受者  事件触发后回调的函数指针 
    /// </summary>
    private static Dictionary<EventMessageType, List<LogicEventHandler>> eventHandlersDict = new Dictionary<EventMessageType, List<LogicEventHandler>>();
    /// <summary>
    /// 注册事件回调
    /// </summary>
    /// <param name="self">接受者</param>
    /// <param name="eventType">事件类型</param>
    /// <param name="callback">回调函数</param>
    public static void RegisterEventHandler(EventReceiver.IEventReceiver self, EventMessageType eventType, Delegate.WithEventParams callback)
    {
        // A null callback is dropped without registering anything.
        if (null == callback)
        {
            return;
        }
        // Lists are created lazily on the first registration of a type.
        if (!EventDispatcher.eventHandlersDict.ContainsKey(eventType))
        {
            EventDispatcher.eventHandlersDict.Add(eventType, new List<EventDispatcher.LogicEventHandler>());
        }
        //根据EventMessageType查找接受者和回调函数的链表
        List<EventDispatcher.LogicEventHandler> logicEventHandlers = EventDispatcher.eventHandlersDict[eventType];
        foreach (EventDispatcher.LogicEventHandler current in logicEventHandlers)
        {
            // The double negation is an equality test; the same receiver registering an equal
            // delegate twice is kept once, while a different receiver with the same callback gets
            // its own entry.
            if (!(current.receiver != self))
            {

                if (current.callback == callback)
                {
                    return;
                }
            }
        }
        logicEventHandlers.Add(new EventDispatcher.LogicEventHandler(self, callback));
    }
    /// <summary>
    /// 反注册事件
    /// </summary>
    public static void UnRegisterEventHandler()
    {
        //最上层清空一次
        EventDispatcher.eventHandlersDict.Clear();
    }

    /// <summary>
    /// 触发事件回调的分发
    /// </summary>
    /// <param name="eventType">触发时间的类型</param>
    /// <param name="parms">触发事件的参数 EventParams</param>
    public static void FireEventHandler(EventMessageType eventType, BaseEventParameters parms)
    {
        // Firing a type nobody registered for does nothing.
        if (!EventDispatcher.eventHandlersDict.ContainsKey(eventType))
        {
            return;
        }
        List<EventDispatcher.LogicEventHandler> logicEventHandlers = EventDispatcher.eventHandlersDict[eventType];
        // The count is read once, so handlers registered by a callback during this dispatch are
        // appended past it and first run on the next fire.
        int count = logicEventHandlers.Count;
        for (int i = 0; i < count; i++)
        {
            EventDispatcher.LogicEventHandler logicEventHandler = logicEventHandlers[i];
            if (null != logicEventHandler.callback)
            {
                logicEventHandler.callback(parms);
            }
        }
    }
    /// <summary>
    /// 清除selfReceiver注册的所有事件
    /// </summary>
    /// <param name="self">清空的接受者</param>
    public static void CleanSelfEventHanler(EventReceiver.IEventReceiver self)
    {
        //遍历数据结构中的每一个事件类型对应的回调数组
        foreach (var handlerList in EventDispatcher.eventHandlersDict)
        {
            // Walking backwards keeps unvisited indices valid as entries are removed; Remove
            // deletes this exact handler object because LogicEventHandler compares by reference.
            var len = handlerList.Value.Count;
            //从后向前遍历每一个数组中的每个回调，如果该回调链表的接受着等于清除的接受者 则从该链表中remove掉
            for (int i = len - 1; i >= 0; i--)
            {
                var item = handlerList.Value[i];
                if (item.receiver == self)
                    handlerList.Value.Remove(item);
            }
        }
    }
    //定义了一个逻辑触发事件对象LogicEventHandler 包含接受者和回调方法 
    private class LogicEventHandler
    {
        /// <summary>
        /// The receiver serves only as the key for duplicate checks and per-receiver cleanup;
        /// callbacks are invoked without it.
        /// </summary>
        public EventReceiver.IEventReceiver receiver;
        public Delegate.WithEventParams callback;
        public LogicEventHandler(EventReceiver.IEventReceiver receiver, Delegate.WithEventParams callback)
        {
            this.receiver = receiver;
            this.callback = callback;
        }
    }
}
