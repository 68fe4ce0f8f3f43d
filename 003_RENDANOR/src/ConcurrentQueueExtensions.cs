/*
 * Adds a Clear method that empties a concurrent queue.
 */
using System.Collections.Concurrent;

static class ConcurrentQueueExtensions
{
    public static void Clear<T>(this ConcurrentQueue<T> queue)
    {
        while (queue.TryDequeue(out _)) ;
    }
}
