/*
 * Creates data-access objects by reflection from an assembly and namespace named in configuration,
 * so callers depend only on the interfaces. The static constructor loads the configuration once,
 * before any factory method runs. Every Create method builds a full type name from the stored
 * namespace and a fixed class name, loads the assembly, and casts the new instance to the matching
 * interface.
 */
namespace WELVOZA.lib.dalFactory
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using WELVOZA.lib.model;

    public class DataAccess
    {
        private static readonly string dllnamepath;

        private static readonly string classnamespace;

        /// <summary>
        /// Runs once per application domain. WELVOZAConfig_init must come first because both fields
        /// are read from WELVOZAConfig right after it. If this constructor throws, every later call
        /// on DataAccess fails with TypeInitializationException.
        /// </summary>
        static DataAccess()
        {
            WELVOZAConfig.WELVOZAConfig_init();
            classnamespace = WELVOZAConfig.WELVOZA_class_DAL;
            dllnamepath = WELVOZAConfig.WELVOZA_dll_DAL;
        }

        public static Ic_class CreateC_class()
        {
            // For a namespace N the type requested is N.c_classTable; the other methods differ
            // only in this suffix and the interface they cast to.
            string str = classnamespace + ".c_classTable";
            try
            {
                // Assembly.CreateInstance returns null when the type is not found, and the cast
                // lets null through, so the caller can receive null rather than an exception.
                return (Ic_class)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                // Load, cast or constructor failures are rethrown as a plain Exception that
                // carries the type name and only the original message.
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }

        public static Ic_Model CreateC_Model()
        {
            string str = classnamespace + ".c_Model";
            try
            {
                return (Ic_Model)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }

        public static Iacsx_class CreateDefineTable()
        {
            string str = classnamespace + ".ascx_classTable";
            try
            {
                return (Iacsx_class)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }

        public static IPagination CreatePagination()
        {
            string str = classnamespace + ".Pagination";
            try
            {
                return (IPagination)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }

        public static IrootPublic CreaterootPublic()
        {
            string str = classnamespace + ".rootPublic";
            try
            {
                return (IrootPublic)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }

        public static IUserLogin CreateUserLogin()
        {
            string str = classnamespace + ".UserLogin";
            try
            {
                return (IUserLogin)Assembly.Load(dllnamepath).CreateInstance(str);
            }
            catch (Exception exception)
            {
                throw new Exception("创建" + str + "的实例时失败...;" + exception.Message);
            }
        }
    }
}
