/*
 * Reads the product name from the AssemblyProductAttribute of the assembly that contains this
 * class.
 */
using System;
using System.Reflection;

namespace DravoNia.Recording.Applications
{
    /// <summary>
    /// プロダクト情報
    /// </summary>
    public static class ProductInformation
    {
        /// <summary>
        /// プロダクト名
        /// </summary>
        /// <returns>プロダクト名</returns>
        public static string GetProductName()
        {
            // GetExecutingAssembly returns the assembly containing this code, which may differ
            // from the entry executable.
            var attr = (AssemblyProductAttribute)(
               Attribute.GetCustomAttribute(
                  Assembly.GetExecutingAssembly(),
                  typeof(AssemblyProductAttribute)));

            return attr.Product;
        }
    }
}
