/*
 * Issues serial numbers by type name: SNGeneratoer maps each type string to an ISNSeed, registers
 * three built-in seeds under BaseSNType member names, and Next finds the seed and returns its
 * string result. Each built-in seed opens a UnionDBFactory per call and asks its kernel context
 * for the next value of a named counter, so numbering is held in the database rather than in
 * memory. Further seeds can be registered through AddGenerator after construction.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ZalvaRia.OV.Framework.Generatoers
{
    /// <summary>
    /// 序号生成器
    /// </summary>
    public class SNGeneratoer : DrabeNex.DccService.Framework.Contracts.IGeneratoer
    {
        /// <summary>
        /// Keys are compared ordinally and case-sensitively, so "QrCodeScene" and "qrcodescene" are
        /// different types.
        /// </summary>
        private readonly Dictionary<string, ISNSeed> _seeds = new Dictionary<string, ISNSeed>();

        public SNGeneratoer()
        {
            _seeds.Add(BaseSNType.QrCodeScene.ToString(), new QrCodeSceneSeed());
            _seeds.Add(BaseSNType.WorkflowTemplate.ToString(), new WorkflowTemplateSeed());
            _seeds.Add(BaseSNType.MessageTemplateCode.ToString(), new MessageTemplateCodeSeed());
        }

        public static SNGeneratoer Instance = new SNGeneratoer();

        /// <summary>
        /// 获取一个下一个新的序列号
        /// </summary>
        /// <param name="snType"></param>
        /// <param name="entities"></param>
        /// <returns></returns>
        public string Next(string snType, params EntityBase[] entities)
        {
            if (_seeds.ContainsKey(snType))
            {
                return _seeds[snType].Next(entities);
            }
            else { throw new Exception("缺少序号器，无法生成序号！"+snType); }
        }
        /// <summary>
        /// Same lookup as the string overload, keyed by the enum member name, e.g.
        /// BaseSNType.WorkflowTemplate becomes "WorkflowTemplate".
        /// </summary>
        public string Next(BaseSNType snType, params EntityBase[] entities)
        {
            var key=snType.ToString();
            if (_seeds.ContainsKey(key))
            {
                return _seeds[key].Next(entities);
            }
            else { throw new Exception("缺少序号器，无法生成序号！"); }
        }

        /// <summary>
        /// Registration is first-wins: a key already present, including the three built-in ones, is
        /// left unchanged and the call returns without error.
        /// </summary>
        public void AddGenerator(string key, ISNSeed seed)
        {
            if (!_seeds.ContainsKey(key))
            {
                _seeds.Add(key, seed);
            }
        }
    }

    /// <summary>
    /// 扩码设备序号生成器
    /// </summary>
    public class QrCodeSceneSeed : ISNSeed
    {
        public string Next(params EntityBase[] entities)
        {
            // The factory is disposed when the using block ends, after the counter value has been
            // read and converted to a string.
            using (var dbFactory = new UnionDBFactory())
            {
               var ss= dbFactory.KernelFactory.Value.Context.GetNextIncrement("QrCodeScene", 10000, 1);
                return ss.ToString();
            }
        }
    }
    public class WorkflowTemplateSeed : ISNSeed
    {
        public string Next(params EntityBase[] entities)
        {
            using (var dbFactory = new UnionDBFactory())
            {
                var ss = dbFactory.KernelFactory.Value.Context.GetNextIncrement("WorkflowTemplate", 10000, 1);
                return ss.ToString();
            }
        }
    }

    public class MessageTemplateCodeSeed : ISNSeed
    {
        public string Next(params EntityBase[] entities)
        {
            using (var dbFactory = new UnionDBFactory())
            {
                var ss = dbFactory.KernelFactory.Value.Context.GetNextIncrement("messatetemplate", 1, 1);
                return ss.ToString();
            }
        }
    }
}
