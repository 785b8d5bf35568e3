using System;
using System.IO;
using DBManagement;
using DBModelManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ElementStates;
using UtilityLibrary.Tipi;
using Xunit;

namespace Tests.ModelIO
{
    [Collection("Model")]
    public class ResultsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "HistraResults_" + Guid.NewGuid().ToString("N"));
        readonly Model model;
        readonly Frame frame;

        public ResultsTests()
        {
            Directory.CreateDirectory(dir);
            model = new Model(WizardEnum.WizardOpen, true) { UserFilePathAndName = Path.Combine(dir, "Frame.hsr") };
            model.Collections.Nodes.Insert(new Node("", Vector3.Zero));
            model.Collections.Nodes.Insert(new Node("", new Vector3(0, 0, 3)));
            frame = new Frame { NodeKeys = new[] { 1, 2 } };
            model.Collections.Frames.Insert(frame);
            // Opened for each test, and closed in Dispose before the folder is deleted.
            DatabaseManager.Init(model.DBresults);
        }

        public void Dispose()
        {
            DatabaseManager.Close();
            Directory.Delete(dir, true);
        }

        static void Store(DatabaseBase.Tables table, StateBase record, int step)
        {
            // Every record gets the same first two keys, 1 and 1, which match the leading
            // arguments of the reads below.
            record.Set(1, 1, step);
            DatabaseManager.database.Insert(table, record);
        }

        [Fact]
        public void StoredStepAndPushoverCurveAreReadBack()
        {
            for (int step = 1; step <= 3; step++)
            {
                Store(DatabaseBase.Tables.ElementStates, new FrameState(frame.Key) { U = new double[] { 0, 0, 0, 0, 0, step } }, step);
                Store(DatabaseBase.Tables.PushOverValues, new PushOverValues { ModelPointKey = 4, Ux = -0.5 * step, Uy = 7, Fx = -10 * step }, step);
            }
            Store(DatabaseBase.Tables.ModalValues, new ModalValues { Mode = 2, Fn = 3.5 }, 2);
            // Closing and reopening makes the reads come from what was stored in the database.
            DatabaseManager.Close();
            DatabaseManager.Init(model.DBresults);

            // Step 2 is read, and U[5] was set to the step number, so 2.
            dbOutputManager.GetObjectStatusRequest(1, 1, 2, ResponseTypeEnum.Displacements, false, false);
            // The direction (-1, 0, 0) turns Ux = -0.5·step and Fx = -10·step positive, so step 3
            // gives 1.5 and 30. Uy plays no part.
            dbOutputManager.GetPushOverDataFromDB(1, 1, 4, new Vector3(-1, 0, 0), out double[] u, out double[] f);
            dbOutputManager.GetModalValues(1, 2, out ModalValues modal);

            Assert.Equal(2.0, frame.Status.U[5]);
            Assert.Equal(new[] { 0.5, 1.0, 1.5 }, u);
            Assert.Equal(new[] { 10.0, 20, 30 }, f);
            Assert.Equal(3.5, modal.Fn);
        }

        [Fact]
        public void EnvelopeKeepsTheLargestValues()
        {
            Store(DatabaseBase.Tables.ElementStates, new FrameState(frame.Key) { U = new double[] { 4, 0, 0, 0, 0, -1 } }, 0);
            Store(DatabaseBase.Tables.ElementStates, new FrameState(frame.Key) { U = new double[] { 1, 0, 0, 0, 0, -3 } }, 1);

            dbOutputManager.GetObjectStatus(1, 1, 0, ResponseTypeEnum.Displacements, false, false, false);
            // The last flag set on the second read keeps, component by component, the value of
            // larger magnitude: 4 over 1 and -3 over -1.
            dbOutputManager.GetObjectStatus(1, 1, 1, ResponseTypeEnum.Displacements, false, false, true);

            Assert.Equal((4.0, -3.0), (frame.Status.U[0], frame.Status.U[5]));
        }

        [Fact]
        public void SpringHistoryIsReadAndSetOnTheInterface()
        {
            var joint = new Interface { Key = 1 };
            joint.Slid.Add(new Spring());
            joint.Trasv_1.Add(new Spring());
            for (int step = 0; step <= 2; step++)
                foreach (SpringPurposeEnum purpose in new[] { SpringPurposeEnum.SlidStress, SpringPurposeEnum.AxialForceStress })
                    Store(DatabaseBase.Tables.ElementStates, new SpringStateDBclass { ElementKey = 1, ElementType = ElementTypeEnum.Interface, SpringPurpose = purpose, F = step * (purpose == SpringPurposeEnum.SlidStress ? 10 : 1), U = step }, step);
            // The ref parameter needs a variable of the base type.
            ComputationalElement el = joint;

            // Only slid records come back: F is 0 and 10 for steps 0 and 1.
            var history = dbOutputManager.GetSpringStates(1, 1, 1, 1, ElementTypeEnum.Interface, SpringPurposeEnum.SlidStress, 0);
            // Step 2 sets the slid spring to 20, and the transverse spring, which has no record,
            // stays at 0.
            dbOutputManager.UpdateSpringStates(1, 1, 2, 2, ref el, SpringPurposeEnum.SlidStress);

            Assert.Equal(new[] { 0.0, 10 }, history.ConvertAll(s => s.F));
            Assert.Equal((20.0, 0.0), (joint.Slid[0].F, joint.Trasv_1[0].F));
        }

        [Fact]
        public void DeletedResultsAreGone()
        {
            Store(DatabaseBase.Tables.ModalValues, new ModalValues { Mode = 1, Fn = 2 }, 1);
            DatabaseManager.Close();

            // The database is closed before the results are deleted. Reopening it finds no modal
            // record.
            UtilityLibrary.IO.MVCManager.DeleteResultAnalysisInUserDirectory(model.UserFilePathAndName);
            DatabaseManager.Init(model.DBresults);
            dbOutputManager.GetModalValues(1, 1, out ModalValues modal);

            Assert.Null(modal);
        }

        [Fact]
        public void NothingStoredReadsEmpty()
        {
            dbOutputManager.GetPushOverDataFromDB(1, 1, 4, Vector3.UnitX, out double[] u, out double[] f);
            dbOutputManager.GetModalValues(1, 1, out ModalValues modal);

            // With nothing stored, the curve arrays are empty, not null.
            Assert.Empty(u);
            Assert.Empty(f);
            Assert.Null(modal);
            Assert.Empty(dbOutputManager.GetSpringStates(1, 1, 10, frame.Key, ElementTypeEnum.Frame, SpringPurposeEnum.Truss, 0));
        }
    }
}
