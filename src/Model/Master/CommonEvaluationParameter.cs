/*
 * Master record of four float parameters, value1 to value4, keyed by id like the other records
 * here.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CommonEvaluationParameter : IMasterRecordKey
    {
        public int id;
        public float value1;
        public float value2;
        public float value3;
        public float value4;
        public int RecordKey => this.id;
    }
}
