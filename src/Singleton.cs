/// <summary>
/// 单例模式的实现.
/// 2. 需要确保 T 是一个包含无参构造器的类 (约束 new())
/// 3. Where 的作用：c#的泛型支持约束机制。约束子类在实现父类的泛型时必须遵循特定的规则，用where来设置。
/// 4. 对 T 的约束：T必须是Singleton<T>的子类，并且必须提供空的构造函数
/// 5. 我们设置基类的构造函数为 protected 的，是为了防止外界实例化，同时，也由于不设置任何构造函数时，自动生成的构造函数是public的，所以要显式声明是protected的
/// 
/// 单例类型作用：
///     用protected来限定构造函数，阻止了new关键词来构造对象
///     用get来获取自身类的唯一实例
///     这样确保了单例
/// 
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    #region 属性

    private static T _instance;  // 内部静态属性，用来保存本Singleton类的一个实例，为了确保单例

    public static T Instance   // 实例属性
    {
        get
        {
            if (Singleton<T>._instance == null)   // 确保单例
            {
                // Created lazily with no lock, so first access from two threads can create two
                // instances.
                Singleton<T>._instance = new T();
            }
            return Singleton<T>._instance;
        }
    }
    #endregion 属性
    
    #region 构造函数
    protected Singleton(){}         // 设置构造函数

    #endregion 构造函数
}
