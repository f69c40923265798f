using TelviTix;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TelviTix
{
    /// <summary>
    /// A pool that caps how many objects it creates at maxSize and hands back items that were
    /// returned, disposing any surplus. With maxSize 0, any Get that finds the queue empty blocks
    /// forever.
    /// </summary>
    public class DisposableObjectPool<T> : IDisposable where T : IDisposable
    {
        private readonly ConcurrentQueue<T> _objects;
        private readonly Func<T> _objectGenerator;
        private readonly int _maxSize;
        private readonly SemaphoreSlim _semaphore;
        private bool _isDisposing = false; // Novo flag para verificar se o pool está em processo de limpeza.
        private readonly CancellationTokenSource _disposeCts = new CancellationTokenSource();

        /// <summary>
        /// Initializes a new <see cref="DisposableObjectPool{T}"/>.
        /// </summary>
        /// <param name="objectGenerator">O método de fábrica do objeto a ser depositado.</param>
        /// <param name="maxSize">O tamanho máximo do pool.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public DisposableObjectPool(Func<T> objectGenerator, int maxSize)
        {
            _objects = new ConcurrentQueue<T>();
            _objectGenerator = objectGenerator ?? throw new ArgumentNullException(nameof(objectGenerator));
            if (maxSize < 0)
                throw new ArgumentOutOfRangeException(nameof(maxSize), "El tamaño máximo del pool debe ser un número no negativo.");
            _maxSize = maxSize;
            // The semaphore starts full, so the first maxSize creations pass without waiting.
            // Creation slots come back only through Return.
            _semaphore = new SemaphoreSlim(maxSize, maxSize);
        }

        /// <summary>
        /// Gets a IDisposable object.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">O pool está em processo de limpeza e não pode proporcionar objetos.</exception>
        /// <exception cref="Exception">Error al generar el objeto.</exception>
        public T Get()
        {
            if (_isDisposing)
            {
                throw new System.InvalidOperationException("El pool está en proceso de limpieza y no puede proporcionar objetos.");
            }

            // Every Get takes a slot first; the count covers both queued items and objects not yet
            // created, so a queued item is only handed out once its slot is held.
            // This blocks until some item is returned whenever maxSize objects are already
            // out.
            try
            {
                _semaphore.Wait(_disposeCts.Token);
            }
            catch (OperationCanceledException)
            {
                throw new System.InvalidOperationException("El pool está en proceso de limpieza y no puede proporcionar objetos.");
            }
            if (_objects.TryDequeue(out var item))
            {
                return item;
            }
            else
            {
                // Checked again after the wait, because the pool may have been drained while this
                // thread was blocked.
                if (_isDisposing)
                {
                    throw new System.InvalidOperationException("El pool está en proceso de limpieza y no puede proporcionar objetos.");
                }

                try
                {
                    return _objectGenerator();
                }
                catch (Exception ex)
                {
                    _semaphore.Release();
                    throw new Exception("Error al generar el objeto.", ex);
                }
            }

        }

        /// <summary>
        /// Deposits a IDisposable <typeparamref name="T"/> object in the queue.
        /// </summary>
        /// <param name="item">The item to be stored in the queue.</param>
        public bool Return(T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            if (_isDisposing)
            {
                DisposeItem(item);
                return false;
            }
            else if (_objects.Count < _maxSize)
            {
                _objects.Enqueue(item);
                // The release pairs with the enqueue, so the slot count follows the number of
                // queued items.
                _semaphore.Release();
                return true;
            }
            else
            {
                DisposeItem(item);
                return false;
            }
        }

        /// <summary>
        /// Will dispose all pool items as soon as possible and won´t allow Get() anymore.
        /// </summary>
        public void DrainAndDispose()
        {
            // The flag is set before draining, so a Return that runs at the same time disposes its
            // item instead of queuing it into a pool that is being emptied.
            _isDisposing = true; // Marca o pool como em processo de limpeza.
            _disposeCts.Cancel();
            while (_objects.TryDequeue(out T item))
            {
                DisposeItem(item);
            }
            // After this point, any Get or Return that reaches the semaphore throws
            // ObjectDisposedException.
            _semaphore.Dispose();
        }

        public void Dispose()
        {
            DrainAndDispose();
            GC.SuppressFinalize(this);
        }

        private void DisposeItem(T item)
        {
            if (item == null) return;
            item.Dispose();
        }

    }
}
