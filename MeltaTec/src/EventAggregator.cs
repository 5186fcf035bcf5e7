using System;
using System.Collections.Generic;

namespace EventAggregator
{
    /// <summary>
    /// A subscriber gets each published message of type T.
    /// </summary>
    public interface IHandle<T>
    {
        void Handle(T message);
    }

    /// <summary>
    /// Hands each published message to every subscriber that implements IHandle for its type (or
    /// a base type), on the thread that publishes it.
    /// </summary>
    public class EventAggregater
    {
        private readonly List<object> subscribers = new List<object>();

        public void Subscribe(object subscriber)
        {
            lock (subscribers)
            {
                if (!subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                }
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (subscribers)
            {
                subscribers.Remove(subscriber);
            }
        }

        public void Publish(object message)
        {
            if (message == null)
            {
                return;
            }
            object[] current;
            lock (subscribers)
            {
                current = subscribers.ToArray();
            }
            for (Type type = message.GetType(); type != null; type = type.BaseType)
            {
                Type handler = typeof(IHandle<>).MakeGenericType(type);
                foreach (object subscriber in current)
                {
                    if (handler.IsInstanceOfType(subscriber))
                    {
                        handler.GetMethod("Handle").Invoke(subscriber, new object[] { message });
                    }
                }
            }
        }
    }

    public enum EventSource
    {
        FromUart = 1,
    }

    public enum UiMsgCcde
    {
        UiMessage = 1,
    }

    /// <summary>
    /// A received bootloader frame, as DfuPackage holds it, and where it came from.
    /// </summary>
    public class DfuEventNotifier : MeltaTec.DfuPackage
    {
        public byte EventType;
    }

    /// <summary>
    /// A received frame of the 'm' 'c' protocol: its header fields and the whole frame.
    /// </summary>
    public class UartEventNotifier
    {
        public byte EventType;
        public byte[] DataArray;
        public byte HeadM;
        public byte HeadC;
        public byte Cid;
        public byte Mid;
        public byte LenH;
        public byte LenL;
    }

    /// <summary>
    /// A line for the window's log: who says it (name) and what (info).
    /// </summary>
    public class UiEventNotifier
    {
        public int EventType;
        public string name;
        public string info;
    }

    /// <summary>
    /// A message of the DTM tests for the window (Opcode UiMsgCcde.UiMessage: show Msg).
    /// </summary>
    public class DTMANotifier
    {
        public ushort Opcode;
        public string Msg;
    }

    /// <summary>
    /// A command for the golden unit: Cmd is its frame id, para_arr its parameters.
    /// </summary>
    public class GuNotifier
    {
        public int Cmd;
        public byte[] para_arr;
    }

    /// <summary>
    /// A message for the DUT's production test.
    /// </summary>
    public class PLTNotifier
    {
        public int DataType;
    }
}
