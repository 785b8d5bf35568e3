/*
 * Reads memory figures from the Windows WMI class Win32_OperatingSystem and wraps each one in a
 * Memory.Unit that reports it in kilobytes, megabytes and gigabytes. MemoryInfo builds the Memory
 * object from the first instance the query returns, and throws when the query returns none.
 */
namespace TeltaZo
{
    using System;
    using System.Management;
    
    public static class SystemUti
    {
        public static
        Memory  MemoryInfo ( )
        {
            var  query = new ObjectQuery( "select *  from Win32_OperatingSystem"); 
            using( var s = new  ManagementObjectSearcher( query ) )
            {
                using( var result = s.Get() )
                {
                    // Only the first instance is used; returning from inside the loop still
                    // disposes the collection and the searcher through the using blocks.
                    foreach( var  info in result )
                    { 
                        return new Memory
                        {
                            totalVisibleMemorySize = new Memory.Unit( info[ "TotalVisibleMemorySize" ] ),
                            freePhysicalMemory = new Memory.Unit( info[ "FreePhysicalMemory" ] ),
                            totalVirtualMemorySize = new Memory.Unit( info[ "TotalVirtualMemorySize" ] ),
                            freeVirtualMemory = new Memory.Unit( info[ "FreeVirtualMemory" ]  )
                        };
                    }
                }
            }
            
            // Reached only when the query yields no instance at all.
            throw new Exception( "Memory information not available!" );
        }
    }

    public class Memory
    {
        public
        class Unit
        {
            readonly float m_valueKb;
            
            internal Unit( object valueKb )
            {
                // The raw WMI value goes through Convert.ToUInt32, which throws when the value
                // does not fit in UInt32, and is then held as a float.
                m_valueKb = Convert.ToUInt32( valueKb );
            }

            public
            float kb
            {
                get{ return m_valueKb;}
            }
            public
            float mb
            {
                get{ return kb / 1024f;}
            }
            public
            float gb
            {
                // Both steps divide by 1024, so 8388608 kB gives 8192 MB and 8 GB.
                get{ return kb / 1024f / 1024f;}
            }
        }
        
        public Unit totalVisibleMemorySize;
        public Unit freePhysicalMemory;
        public Unit totalVirtualMemorySize;
        public Unit freeVirtualMemory;
    }

} // TeltaZo
