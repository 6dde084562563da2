/*
 * Formats Unity's memory profiler counters as indented lines in megabytes. The lines are either
 * appended to a caller's StringBuilder or returned as a string built in one shared static builder.
 */
using System.Text;

using pure.utils.debug;

using UnityEngine.Profiling;

namespace  pure.utils.memory
{
    public static class MemProfile
    {
        const int INDENT_WIDTH = 4;
        const long KB = 1024;
        const long MB = 1 << 20;

        static  void write_memoroy(this StringBuilder sb, string name, long mem, int indent)
        {
            
            // Dividing by 2^20 gives megabytes, so 3,145,728 bytes becomes 3.0.
            double value = mem / (double)MB;

            sb.AppendIndent(indent * INDENT_WIDTH, " ");

            sb.AppendLine($"{name} : {value: ##.0} M");
        }


        public static void SampleMemory(this StringBuilder sb, int indent)
        {
            
            
            write_memoroy(sb, "Mono Heap Size", Profiler.GetMonoHeapSizeLong(), indent);// Mono 托管堆的大小。
            write_memoroy(sb, "Mono Used Size", Profiler.GetMonoUsedSizeLong(), indent);// Mono 托管堆被使用的大小。
            write_memoroy(sb, "Total Reserved", Profiler.GetTotalReservedMemoryLong(), indent);// Unity 申请的内存总大小。
            write_memoroy(sb, "Total Unused Reserved", Profiler.GetTotalUnusedReservedMemoryLong(), indent);// Unity 申请了但是没有被使用的内存总大小。
            write_memoroy(sb, "Total Allocated", Profiler.GetTotalAllocatedMemoryLong(), indent);// Unity 分配的内存总大小。

        }


        /// <summary>
        /// Sample clears this builder on each call, so the returned string holds only the latest
        /// sample; every caller shares the builder.
        /// </summary>
        static StringBuilder stream = new StringBuilder();
        
        public static string Sample()
        {
            stream.Clear();
            SampleMemory(stream,0);
            return stream.ToString();
        }
    }
}
