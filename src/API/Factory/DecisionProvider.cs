/*
 * Holds one shared factory that builds IDecisionProvider instances. When the module loads, Init
 * finds the first concrete IDecisionProviderFactory type in this assembly and creates it.
 * UseFactory can replace that factory later. Create throws InvalidOperationException while no
 * factory is set.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using MahjongAI.API.Interface;

namespace MahjongAI.API.Factory
{
    public static class DecisionProvider
    {
        private static IDecisionProviderFactory _factory;

        // 线程安全写入
        public static void UseFactory(IDecisionProviderFactory factory) =>
            Volatile.Write(ref _factory, factory);

        // 线程安全读取 + 创建
        public static IDecisionProvider Create() =>
            (Volatile.Read(ref _factory) ?? throw new InvalidOperationException("未配置工厂")).Create();

        // 模块加载时执行，早于所有类型使用
#pragma warning disable CA2119 // Ignore warning
        [ModuleInitializer]
        internal static void Init()
        {
            if (_factory != null) return;

            var asm = Assembly.GetExecutingAssembly();  // 只扫描当前程序集

            // If there are several concrete factories, whichever one GetTypes lists first is used.
            var t = asm.GetTypes()
                       .FirstOrDefault(x => typeof(IDecisionProviderFactory).IsAssignableFrom(x)
                                         && !x.IsAbstract
                                         && !x.IsInterface);
            if (t != null)
            {
                // This fails if the type has no public parameterless constructor.
                _factory = (IDecisionProviderFactory)Activator.CreateInstance(t);   // 无参构造
            }
        }
#pragma warning restore CA2119
    }
}
