using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Britetix.LorleTo
{
    #region Class VXTimer

    /// <summary>
    /// Časovač obsahující vysoké rozlišení.
    /// </summary>
    public class VXTimer
    {

        /// <summary>
        /// Win32 high-resolution counter. Readings are raw ticks, converted to seconds with the
        /// frequency.
        /// </summary>
        [DllImport("kernel32")]
        [SuppressUnmanagedCodeSecurity()]
        static private extern bool QueryPerformanceFrequency(ref long PerformanceFrequency); 
        
        [DllImport("kernel32")]
        [SuppressUnmanagedCodeSecurity()]
        static private extern bool QueryPerformanceCounter(ref long PerformanceCount);

        // ------------------------------------


        /// <summary>
        /// Vnitřní proměnná - počet čísel v sekundě.
        /// </summary>
        private long    numberTicksPerSec = 0;

        /// <summary>
        /// Vnitřní proměnná - výchozí čas při startu.
        /// </summary>
        private long    startTime         = 0;

        /// <summary>
        /// Vnitřní proměnná - uplynulý čas.
        /// </summary>
        private long    uplynulyCas       = 0;

        /// <summary>
        /// Vnitřní proměnná - poslední čas z QueryPerformanceCounter.
        /// </summary>
        private long    lastTime          = 0;

        /// <summary>
        /// Vnitřní proměnná - běží časovač?
        /// </summary>
        private bool isTimerRunning      = false;
        

        /// <summary>
        /// Konstruktor - vytvoří novou instanci třídy.
        /// </summary>
        public VXTimer()
        {
            // Proměnná numberTicksPerSec - pomocná
            long pomocnaPromenna = 0;
            // Construction fails when the system has no high-resolution counter.
            if(QueryPerformanceFrequency(ref pomocnaPromenna))
                this.numberTicksPerSec = pomocnaPromenna;
            else
                throw new InvalidOperationException("LorleTo.VXTimer: Vas system nepodporuje casovac s vysokym rozlisenim");
        }

        /// <summary>
        /// Metoda spustí časovač.
        /// </summary>
        public void Start()
        {
            // Výchozí čas

            if(!QueryPerformanceCounter(ref startTime))
                throw new InvalidOperationException("LorleTo.VXTimer: Chyba  při získávání poslední hodnoty časovače");

            // Both marks start at startTime, so ElapsedTime and TotalTime read 0 until the first
            // RefreshTimer.
            lastTime = startTime;
            uplynulyCas = startTime;

            isTimerRunning = true;
        }

        /// <summary>
        /// Metoda zastaví časovač.
        /// </summary>
        public void Stop()
        {
            // Refreshing before clearing the flag captures the final interval. Afterwards the
            // values stay frozen.
            this.RefreshTimer();
            isTimerRunning = false;
        }


        /// <summary>
        /// Metoda aktualizuje časovač, pouze pokud časovač běží, jinak volání ignoruje.
        /// </summary>
        public void RefreshTimer()
        {
            // Does nothing when the timer is not running. Otherwise the previous reading becomes
            // the interval start and lastTime is reread, so ElapsedTime spans the last two
            // refreshes.
            if(!isTimerRunning)
                return;

            // Lastload // Volej po každém zavolání
            uplynulyCas = lastTime;

            // -- Získej systémový času a dej do lastTime
            if(!QueryPerformanceCounter(ref lastTime))  // Jiný čas = s minulým
                throw new InvalidOperationException("Chyba při získávání poslední hodnoty časovače");

        }

        /// <summary>
        /// Resetuje časovač na základě posledního získavání času s QueryPerformance.
        /// </summary>
        public void ClearTimer()
        {
            if(!isTimerRunning)
                return;

            // ElapsedTime reads 0 until the next refresh; TotalTime is unaffected.
            uplynulyCas = lastTime;
        }
        
        /// <summary>
        /// Běží časovač?
        /// </summary>
        public bool IsRunningTimer
        {
            get
            {
                return isTimerRunning;
            }
        }

        /// <summary>
        /// Aktuání uplynulý čas od posledního volání metody RefreshTimer().
        /// </summary>
        public float ElapsedTime
        {
            get
            {
                // Tick difference over frequency: 166,667 ticks at 10,000,000 per second give
                // about 0.0167 s.
                return ((float)(this.lastTime-this.uplynulyCas))/((float)this.numberTicksPerSec);
            }
        }

        /// <summary>
        /// Celkový uplynulý čas.
        /// </summary>
        public float TotalTime
        {
            get
            {
                // Measured up to the last refresh, not to the moment of reading.
                return ((float)(this.lastTime-this.startTime))/((float)this.numberTicksPerSec);
            }
        }

    }

    #endregion
}
