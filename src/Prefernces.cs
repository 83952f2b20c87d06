/*
 * Generic delegates that take one, two or three typed arguments and return object.
 */
using UnityEngine;


/// <summary>
/// 方便大家操作公共方法
/// </summary>
public delegate object DelayFunction1<T>(T arg1);
public delegate object DelayFunction2<T, U>(T arg1, U arg2);
public delegate object DelayFunction3<T, U, V>(T arg1, U arg2, V arg3);
