using System;

/// <summary>
/// 选项类型，表示显式存在或不存在状态
/// </summary>
/// <typeparam name="T0">类型参数</typeparam>
public sealed class Result2<T0>
{
    /// <summary>
    /// 消息文本
    /// </summary>
    public string ValueName = null;

    // 标记变量
    private bool _Must = false;     // 必须状态标记
    private bool _Checked = false;  // 已检查访问标记
    private readonly T0 _T0;        // 实际存储的值

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="t0">初始值</param>
    public Result2(T0 t0)
    {
        // This constructor leaves the must flag false, so RequireValue throws until SetValid(true)
        // is called.
        this._T0 = t0;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="t0">初始值</param>
    /// <param name="must">是否必须</param>
    /// <param name="message">消息</param>
    public Result2(T0 t0, bool must, string message)
    {
        this._T0 = t0;
        // Validity follows the must flag; CreateMissing passes false, so every accessor throws for
        // that instance.
        this.SetValid(must);
        this.ValueName = message;
    }

    /// <summary>
    /// 设置必须状态
    /// </summary>
    /// <param name="_must">是否必须</param>
    public void SetValid(bool _must)
    {
        this._Must = _must;
    }

    /// <summary>
    /// 检查是否可用（已检查访问）
    /// </summary>
    /// <returns>如果必须状态为真返回true</returns>
    public bool CheckValid()
    {
        this._Checked = true;
        return this._Must;
    }

    /// <summary>
    /// 创建空选项对象
    /// </summary>
    /// <param name="message">消息</param>
    /// <returns>空选项对象</returns>
    public static Result2<T0> CreateMissing(string message)
    {
        T0 t = default(T0);
        bool _must = false;
        return new Result2<T0>(t, _must, message);
    }

    /// <summary>
    /// 获取值（要求已检查）
    /// </summary>
    /// <returns>存储的值</returns>
    public T0 RequireValue()
    {
        // Both accessors mark the value as checked before testing it, so a failed call still
        // counts as a check.
        if (CheckValid())
        {
            return _T0;
        }
        throw new InvalidOperationException(
            string.Format(StringTable.kjf(1874117481),
                typeof(T0), this.ValueName));
    }

    /// <summary>
    /// 获取值或抛出异常
    /// </summary>
    /// <param name="message">异常消息</param>
    /// <returns>存储的值</returns>
    public T0 RequireValueNamed(string message)
    {
        // The caller's message goes into the exception, and ValueName is ignored here.
        if (!CheckValid())
        {
            throw new InvalidOperationException(
                string.Format(StringTable.kjf(1874117336),
                typeof(T0), message));
        }
        return _T0;
    }

    /// <summary>
    /// 隐式转换运算符
    /// </summary>
    /// <param name="t0">值</param>
    /// <returns>选项对象</returns>
    public static implicit operator Result2<T0>(T0 t0)
    {
        // An implicit conversion always yields a present value, even when t0 is null or default.
        var some = new Result2<T0>(t0);
        some.SetValid(true);
        return some;
    }
}
