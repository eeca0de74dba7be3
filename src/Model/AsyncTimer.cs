/*
 * Counts elapsed time on a background thread so that a caller can poll whether a limit in
 * milliseconds has passed. startTimer resets the counters and, if no manager thread is running,
 * starts ManageTimer. That loop sleeps delay ms per tick, raises cont while cont*delay is below
 * limit, and sets finished and allowJob once the limit is reached. closeTimer only raises
 * closeManager, so the loop stops at its next check. isAllowable hands out allowJob once. All
 * flags are plain fields read and written by both the caller's thread and the manager thread.
 */
namespace MV_V1.Model
{
    public class AsyncTimer
    {
        public string name { get; set; }
        public bool finished { get; set; }
        public bool allowJob { get; set; }
        public int cont { get; set; }
        public int delay { get; set; }
        public int limit { get; set; }
        /// <summary>
        /// True while a ManageTimer loop runs; startTimer checks it so that it never starts a
        /// second thread.
        /// </summary>
        public bool management = false;
        public bool closeManager = false;
        public AsyncTimer(string name, bool finished, bool allowJob, int cont, int delay, int limit)
        {
            this.name = name;
            this.finished = finished;
            this.allowJob = allowJob;
            this.cont = cont;
            this.delay = delay;
            this.limit = limit;
        }
        /// <summary>
        /// The tick defaults to 100 ms, so a limit of 10000 is reached after 100 ticks.
        /// </summary>
        public AsyncTimer(string name, int limit)
        {
            this.name = name;
            this.finished = false;
            this.allowJob = false;
            this.cont = 0;
            this.delay = 100;
            this.limit = limit;

        }
        public void reInit()
        {
            this.cont = 0;
            this.finished = false;
            this.allowJob = false;
        }
        public void startTimer()
        {
            if (management == false)
            {
                reInit();
                
                management = true;
                System.Threading.Thread thread = new System.Threading.Thread(() => ManageTimer());
                thread.Start();
            }
            else
            {
                // The loop is still running, so this cancels a pending close, and the same thread
                // keeps counting from zero after reInit.
                closeManager = false;
                reInit();
            }


        }
        public void closeTimer()
        {
            if (management)
            {
                closeManager = true;
            }
        }
        
        public void ManageTimer()
        {
            while (closeManager == false && finished == false)
            {
                System.Threading.Thread.Sleep(delay);
                addCont();
                verifyLimit();
            }
            // Both flags are cleared on exit so that the next startTimer spawns a fresh thread.
            closeManager = false;
            management = false;
        }
        public bool isAllowable()
        {
            if (allowJob)
            {
                allowJob = false;//ja chegou
                return true;
            }
            else
            {
                return false;
            }
        }
        private void verifyLimit()
        {
            // Elapsed time rounds up to whole ticks. For example, with delay 100 and limit 250,
            // cont goes to 1, 2 and then 3, and only at 300 ms does finished become true.
            if (cont * delay >= limit)
            {
                if (finished == false)
                {
                    allowJob = true;
                    finished = true;
                }

            }
        }
        private void addCont()
        {
            if (cont * delay < limit)
            {
                cont++;
            }
        }



    }
}
