/*
 * Looks up a single QR-code record by SceneId through the inherited Single helper, using exact
 * string equality on the scene id and no sort order.
 */
using System;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class QRCodeAccess : BaseAccess<QRCode>
    {
        public QRCodeAccess(IDBContextAdapter context) : base(context)
        {
        }

        public QRCode SingleBySceneId(string sceneId)
        {
            var specification = Specification<QRCode>.Create(p => p.SceneId == sceneId);
            return this.Single(specification);
        }
    }
}
