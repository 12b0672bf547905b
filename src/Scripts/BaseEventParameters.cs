/*
 * Event payload types: handlers receive the BaseEventParameters base and cast it to the bool or
 * float subclass that the firing code built.
 */
using UnityEngine;

//参数基类 由于老板喜欢传递不同类型的参数数据 所以我设计了一个结构
public class BaseEventParameters
{  
}

/// <summary>
/// boolean的数据结构 继承参数基类
/// </summary>
public class BoolEventParameters :  BaseEventParameters
{
    public bool boolean;
    public BoolEventParameters(bool flag)
    {
        this.boolean = flag;
    }
}
/// <summary>
/// float的数据结构 继承参数基类
/// </summary>
public class FloatEventParameters : BaseEventParameters
{
    public float num , num2;
    /// <summary>
    /// With this constructor num2 keeps its default of 0.
    /// </summary>
    public FloatEventParameters(float parm)
    {
        this.num = parm;
    }

  public FloatEventParameters(float parm,float parm2)
  {
    this.num = parm;
    this.num2 = parm2;
  }
}
