/*
 * Builds readable strings for verbose debug logs: enter and leave lines for a method, named
 * parameters, and arbitrary values. All value formatting goes through one recursive GetString
 * overload that writes into a StringBuilder. It quotes strings, renders dictionaries and other
 * sequences in braces limited to ten entries, uses a registered provider for types mapped in the
 * shared static dictionary, and falls back to ToString for everything else. The string-returning
 * overloads only wrap that builder call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Collections; 

namespace Calrefen.TORMEREX.Utils.Utils
{
    /// <summary>
    /// This provides helper functions for verbose debug logs
    /// </summary>
    public static class LogUtils
    {

        /// <summary>
        /// Shared by every caller in the process and keyed by exact runtime type, because lookups
        /// use value.GetType(). A provider registered for a base type is not used for derived
        /// types.
        /// </summary>
        private static Dictionary<Type, ILogUtilsProvider> _providers = new Dictionary<Type, ILogUtilsProvider>();
        

        /// <summary>
        /// Use this function to register your type {T} to be serialized by your ILogUtilsProvider
        /// instance provider, instead of using the type {T}.ToString()
        /// </summary>
        /// <param name="type">the type {T} to be registered j.i. typeof(TORMEREXDualSensorDetector)</param>
        /// <param name="provider">your instance of ILogUtilsProvider which will provide the string serializer for type {T}</param>
        public static void RegisterProvider(Type type, ILogUtilsProvider provider)
        {
            // Dictionary.Add throws ArgumentException if the same type is registered twice, so
            // each type can have only one provider.
            _providers.Add(type, provider);
        }
        



        /// <summary>
        /// Use this function to create a debug log message at method {method}.
        /// This function should be used at the beginning of functions.
        /// </summary>
        /// <param name="method">the calling function</param>
        /// <returns></returns>
        public static string GetEnterLog(MethodBase method)
        {
            // For a method named Scan, this gives "ENTER Scan:".
            return String.Format("ENTER {0}:",  method.Name);
        }
       

        /// <summary>
        /// Use this to create a debug log for specific values known at function {method}.
        /// This function should be used after a call of GetEnterLog
        /// </summary>
        /// <param name="name">Name of the value, use "this" if you want to pass "this" as value</param>
        /// <param name="value">the value being one of {float,double,int,byte,string,T[], or T which has the registered ILogUtilsProvider}</param>
        /// <returns></returns>
        public static string GetParamLog(String name, Object value)
        {
            // The name goes through the same formatting as the value, so GetParamLog("x", 5) gives
            // ... "x"=5 with the name quoted.
            return String.Format("... {0}", GetString(name, value));
        }

        /// <summary>
        /// Use this to create a debug log for specific values known at function {method}.
        /// This function should be used at the end of a function without a return value.
        /// </summary>
        /// <param name="method">the calling function</param>
        /// <returns></returns>
		public static string GetLeaveLog(MethodBase method)
        {
			// For a method named Scan, this gives "LEAVE Scan.".
			return String.Format("LEAVE {0}.", method.Name);
        }
        
        /// <summary>
        /// Use this to create a debug log for specific values known at function {method}.
        /// This function should be used at the end of a function, when ONLY ONE return value is provided
        /// </summary>
        /// <param name="method">the calling function</param>
        /// <param name="retVal">the returned value</param>
        /// <returns></returns>
		public static string GetLeaveLog(MethodBase method, Object retVal)
        {
			// A method Scan returning 3 gives "LEAVE Scan -> 3.". A string return value appears in
			// quotes.
			return String.Format("LEAVE {0} -> {1}.", method.Name, GetString(retVal));
        }
        
        /// <summary>
        /// This function takes any value as value: value of type {float,double,int,byte,string,T[], or T which has the registered ILogUtilsProvider}
        /// </summary>
        /// <params name="sb">String buffer which will be appended with the value of that object</params>
        /// <params name="value">value of any type</params>
        /// <returns></returns>
        public static void GetString(StringBuilder sb, Object value)
        {
            // The order of these tests matters. Null is handled first, so GetType is never called
            // on null. String is tested before IEnumerable because a string is also a sequence of
            // characters and would otherwise print as {"a","b",...}. IDictionary is tested before
            // IEnumerable so entries print as key=value pairs.
            if(value == null) {
                 sb.Append("(null)");
            }else if (value is String){
                GetString(sb, (string)value);
            } else if (value is IDictionary){
                GetString(sb, (IDictionary)value);
            } else if (value is IEnumerable) {
                GetString(sb, (IEnumerable)value);
            } else if (_providers.ContainsKey(value.GetType())) {
                _providers[value.GetType()].GetString(sb, value);
            } else
                sb.Append(value.ToString());
        }
        
        /// <summary>
        /// This function takes any value as value: value of type {float,double,int,byte,string,T[], or T which has the registered ILogUtilsProvider}
        /// </summary>
        /// <param name="key">the name of the value, i.e. "cameraModel"</param>
        /// <param name="value">actual value of any type</param>
        /// <returns></returns>
        public static void GetString(StringBuilder sb, Object key, Object value)
        {
            // The key goes through the same dispatch, so the key "a" with the value 5 gives "a"=5,
            // and a null key gives (null)=5.
            GetString(sb, key);
            sb.Append("=");
            GetString(sb, value);
        }
        
        public static void GetString(StringBuilder sb, string value)
        {
           // Strings are quoted, so an empty string shows as "" and stays distinct from the (null)
           // written for a null value.
           sb.Append("\"");
           sb.Append(value);
           sb.Append("\"");
        } 
        
        public static void GetString(StringBuilder sb, IDictionary dict)
        {
            // An empty dictionary produces {}.
            sb.Append("{"); 
            bool first = true;
            int cnt = 0;
            foreach (DictionaryEntry entry in dict) {
                 // The separator is added before the count check, so the marker after the tenth
                 // entry is preceded by a comma.
                 if(first) first = false; else sb.Append(",");
                 cnt++;
                 // Only the first ten entries are written. For twelve entries, the output is the
                 // ten pairs followed by ,... and the closing brace.
                 if(cnt > 10) {
                    sb.Append("...");
                    break;
                 }
                 // Values are formatted recursively, so nested collections are each limited to ten
                 // items on their own.
                 GetString(sb, entry.Key, entry.Value);
            }
            sb.Append("}"); 
        }
        
        
        public static void GetString(StringBuilder sb, IEnumerable list)
        {
            // Same layout as the dictionary form, but each item is formatted as a single value
            // with no key.
            sb.Append("{"); 
            bool first = true;
            int cnt = 0;
            foreach (var item in list){
                 if(first) first = false; else sb.Append(",");
                 cnt++;
                 // With fifteen items, the output is {i1,...,i10,...}. The loop stops at the
                 // eleventh item, so the rest of the sequence is never enumerated.
                 if(cnt > 10) {
                    sb.Append("...");
                    break;
                 }
                 // Items are formatted recursively, so an array of strings shows each one quoted.
                 GetString(sb, item);
            }
            sb.Append("}");
        }
        
        
        
        /// <summary>
        /// This function takes any object as value: value of type {float,double,int,byte,string,T[], or T which has the registered ILogUtilsProvider}
        /// </summary>
        /// <param name="value">value of any type</param>
        /// <returns></returns>
        public static string GetString(Object value)
        {
            // A new builder is used per call, so concurrent callers do not share output buffers.
            StringBuilder sb =new StringBuilder();
            GetString(sb, value);
            return sb.ToString();
        }
        
        /// <summary>
        /// This function takes any object as value: value of type {float,double,int,byte,string,T[], or T which has the registered ILogUtilsProvider}
        /// </summary>
        /// <param name="key">the name of the value, i.e. "cameraModel"</param>
        /// <param name="value">actual value of any type</param>
        /// <returns></returns>
        public static string GetString(Object key, Object value)
        {
            StringBuilder sb =new StringBuilder();
            // Same as the single-value wrapper, but the result is key=value.
            GetString(sb, key, value);
            return sb.ToString();
        }
    }
}
