using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalneDor.Controls.Mvvm;
using CalneDor.Core;
using Xunit;

namespace CalneDor.Controls.Tests
{
    /// <summary>
    /// The MVVM helpers beneath the controls (plain C#; the WPF controls and the value converters
    /// themselves need PresentationFramework, which Mono lacks, and are followed through the code).
    /// </summary>
    public class MvvmTests
    {
        public interface IClock { DateTime Now { get; } }

        public sealed class FixedClock : IClock
        {
            public DateTime Now { get { return new DateTime(2020, 1, 1); } }
        }

        public abstract class ClockBase : IClock
        {
            public abstract DateTime Now { get; }
        }

        public sealed class SummerClock : ClockBase
        {
            public override DateTime Now { get { return new DateTime(2020, 7, 1); } }
        }

        public sealed class Report
        {
            public Report(IClock clock, List<string> lines) { Clock = clock; Lines = lines; }
            public IClock Clock { get; private set; }
            public List<string> Lines { get; private set; }
        }

        private sealed class PersonViewModel : ViewModelBase
        {
            private string name;

            public string Name
            {
                get { return name; }
                set { name = value; OnPropertyChanged("Name"); }
            }

            public int Age { get; set; }

            public bool Invalid { get { return HasErrors; } }

            protected override string GetError(string propertyName)
            {
                if (propertyName == "Name" && string.IsNullOrEmpty(Name)) return "Name is required.";
                if (propertyName == "Age" && Age < 0) return "Age must not be negative.";
                return string.Empty;
            }

            protected override IEnumerable<string> GetPropertyNames()
            {
                return new[] { "Name", "Age" };
            }
        }

        [Fact]
        public void IocResolvesSingletonsFactoriesMappingsAndConstructors()
        {
            var ioc = new Ioc();
            var lines = new List<string> { "a" };
            ioc.Register(lines);
            ioc.Register<IClock, FixedClock>();

            var report = ioc.GetInstance<Report>();

            Assert.IsType<FixedClock>(report.Clock);
            Assert.Same(lines, report.Lines);

            int made = 0;
            ioc.Register<Report>(() => { made++; return new Report(null, null); });
            Assert.NotSame(ioc.GetInstance<Report>(), ioc.GetInstance<Report>());
            Assert.Equal(2, made);

            Assert.True(ioc.Unregister<IClock>());
            Assert.Throws<InvalidOperationException>(() => ioc.GetInstance<IClock>());
            Assert.Throws<PreconditionFailedException>(() => ioc.Register<IClock, IClock>());
        }

        [Fact]
        public void IocBuildsAMappedTypeThroughTheFactoryOfItsTarget()
        {
            var ioc = new Ioc();
            ioc.Register<ClockBase>(() => new SummerClock());
            ioc.Register<IClock, ClockBase>();

            Assert.IsType<SummerClock>(ioc.GetInstance<IClock>());
        }

        [Fact]
        public void DelegateCommandsRunTheirDelegatesAndAskCanExecute()
        {
            int runs = 0;
            bool enabled = false;
            var command = new DelegateCommand(() => runs++, () => enabled);
            var typed = new DelegateCommand<int>(n => runs += n, n => n > 0);

            Assert.False(command.CanExecute(null));
            enabled = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            typed.Execute(10);

            Assert.Equal(11, runs);
            Assert.False(typed.CanExecute(0));
            Assert.True(new DelegateCommand(() => { }).CanExecute(null));
            Assert.Throws<PreconditionFailedException>(() => new DelegateCommand(null));
        }

        [Fact]
        public void ViewModelRaisesPropertyChangedAndReportsTheFirstError()
        {
            var model = new PersonViewModel { Age = -1 };
            var changed = new List<string>();
            model.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var errors = (IDataErrorInfo)model;

            Assert.Equal("Name is required.", errors.Error);
            Assert.Equal("Age must not be negative.", errors["Age"]);

            model.Name = "Ada";
            Assert.Equal(new[] { "Name" }, changed);
            Assert.Equal("Age must not be negative.", errors.Error);
            model.Age = 3;
            Assert.False(model.Invalid);
            Assert.Equal(string.Empty, errors.Error);
        }
    }
}
