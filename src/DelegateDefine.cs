/// <summary>
/// 有一个参数的回调
/// </summary>
/// <param name="v">参数</param>
public delegate void IntCallback(int v);
/// <summary>
/// 有一个布尔的回调
/// </summary>
/// <param name="v">参数</param>
public delegate void BoolCallback(bool v);
/// <summary>
/// 有一个字符串的回调
/// </summary>
/// <param name="v">参数</param>
public delegate void StringCallback(string v);
/// <summary>
/// 无参数无返回值的回调
/// </summary>
public delegate void VoidCallback();
/// <summary>
/// 带一个object的回调
/// </summary>
public delegate void ObjectCallback<T>(T v);
/// <summary>
/// 无参数返回布尔值的回调
/// </summary>
public delegate bool BoolRetCallback();
