/// <summary>
/// 事件接收者：注册到EventDispatcher的对象实现IEventReceiver
/// </summary>
public class EventReceiver
{
    public interface IEventReceiver
    {
    }
}
