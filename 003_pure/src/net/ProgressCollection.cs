/*
 * Combines the progress of several loading units into one bar value. Units are added while they
 * load and removed when they finish, and removing one folds its totalValue into a running base.
 * Update sums that base and each active unit's currentValue, then forwards to an optional inner
 * progressBar. One static lock guards the list and the base for every instance.
 */
using System.Collections.Generic;
using pure.utils.task;



namespace pure.net
{
    public class ProgressCollection : IProgressBar{
        public bool visible{get;set;}
        public string description{get;set;}
        public float currentValue { get; set;}
        public float totalValue { get; set;}
        public IProgressBar progressBar { get; set; }

        private readonly List<IProgressable> _unitList = new List<IProgressable>();
        private float _baseLoaded;
        /// <summary>
        /// The lock is static, so all ProgressCollection instances serialize against one another.
        /// </summary>
        private static readonly object locker = new object();

        public void Start(IProgressable unit)
        {
        }

        public void Add(IProgressable unit){
            lock(locker){
                // A duplicate Add is ignored, so a unit's progress is counted once.
                if(!_unitList.Contains(unit)){
                    _unitList.Add(unit);
                }
            }
        }
        public void Remove(IProgressable unit){
            lock(locker) {
                // Only a unit that was actually in the list adds to the base, so a second Remove
                // has no effect. For example, with units of 100 and 50 at 30 and 50 loaded,
                // removing the second gives base 50, and Update then yields 80.
                if(_unitList.Remove(unit)){
                    _baseLoaded += unit.totalValue;
                }
            }
        }

        public void Update()
        {
            lock(locker){
                currentValue = _baseLoaded;
                foreach(var itm in _unitList){
                    currentValue += itm.currentValue;
                }
                progressBar?.Update();
            }
        }

        public void Error(IProgressable unit)
        {
            progressBar?.Error(unit);
        }

        public void Error(string message)
        {
            progressBar?.Error(message);
        }

        public void SetPhase(int phase)
        {
            progressBar?.SetPhase(phase);
        }

        public void Clear()
        {
            // Clear resets the base and the total but leaves the unit list as it is.
            _baseLoaded = 0;
            totalValue = 0;
            progressBar?.Clear();
        }

        public void Dispose()
        {
        }
    }
}
