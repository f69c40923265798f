/*
 * Books and moves visits through ScheduleService, CallSupport and AddPartner as a signed-in
 * customer or technician, then reads the activities back through the view models. Check turns the
 * service's event-driven availability check into a task, and Book asserts that the check ended in
 * a booking. Tests share the Operations fixture, so each first points the client at its back end,
 * and each books on its own day offset so another test's booking doesn't leave the slot busy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BRAVOVO.Client.Models;
using Sheriff.ViewModels;
using Xunit;

namespace Sheriff.Tests
{
    /// <summary>
    /// Booking visits through the view models that call the back end's scheduling, checked by
    /// what the app reads back.
    /// </summary>
    [Collection("Operations")]
    public class SchedulingTests
    {
        /// <summary>
        /// Use resets the client's static base address.
        /// </summary>
        public SchedulingTests(OperationsFixture fixture) => fixture.Use();

        /// <summary>
        /// Proposes the slot and runs the availability check; the event it ends with: Scheduled's
        /// arguments, or EventArgs.Empty when no space was found.
        /// </summary>
        static Task<EventArgs> Check(ScheduleService schedule, DateTime start, BoDurations durationType, decimal duration)
        {
            // The first event settles the task and later ones are ignored; handlers go on before
            // Execute so an event raised during it isn't lost.
            var done = new TaskCompletionSource<EventArgs>();
            schedule.Scheduled += (s, e) => done.TrySetResult(e);
            schedule.NoSpaceFound += (s, e) => done.TrySetResult(e);
            // A failed command fails the task with its message rather than waiting out the
            // timeout.
            schedule.CommandFailed += (s, e) => done.TrySetException(new Exception(e.Message));
            schedule.ProposedStartDate = start.Date;
            schedule.ProposedStartTime = start.TimeOfDay;
            schedule.ProposedDurationType = new ActivityDuration(durationType);
            // The duration counts in the unit chosen above: hours or days.
            schedule.ProposedDuration = duration;
            schedule.CheckAvailableCommand.Execute(null);
            // With no event within 30 seconds the task faults with a timeout.
            return done.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Moving an existing activity by ID reports code 0; booking for a call reports the new
        /// activity's code.
        /// </summary>
        static async Task<int> Book(ScheduleService schedule, DateTime start, decimal hours) =>
            Assert.IsType<ScheduleService.ScheduledEventArgs>(await Check(schedule, start, BoDurations.du_Hours, hours)).ActivityCode;

        [Fact]
        public async Task CustomerSchedulesTheActivityToProgram()
        {
            await AppFixture.SignIn("cliente@example.com");
            var start = DateTime.Today.AddDays(40).AddHours(10);
            // Fixture activity 5 is moved; the move sets status Coordinado and gives it employee 1
            // or 4.
            Assert.Equal(0, await Book(new ScheduleService { ID = 5 }, start, 1));

            var activity = new Activity(5);
            Assert.Equal(start, activity.ScheduledStart);
            Assert.Equal(start.AddHours(1), activity.ScheduledEnd);
            Assert.Equal("Coordinado", Services.DataProvider.ActivityStatuses[activity.Status.Value].Name);
            Assert.Contains(activity.AttendEmpl.Value, new[] { 1, 4 });
        }

        [Fact]
        public async Task TechnicianReschedulesTheirActivity()
        {
            await AppFixture.SignIn("tecnico");
            var start = DateTime.Today.AddDays(70).AddHours(9);
            int code = await Book(new ScheduleService { CallID = 1 }, start, 2);
            // Opened by ID, the service loads the booked end: the start plus two hours.
            var schedule = new ScheduleService { ID = code };
            Assert.Equal((start.Date, start.AddHours(2).TimeOfDay), (schedule.ProposedEndDate, schedule.ProposedEndTime));

            // Booking again moves the activity a day later and shortens it to one hour.
            Assert.Equal(0, await Book(schedule, start.AddDays(1), 1));
            var activity = new Activity(code);
            Assert.Equal((start.AddDays(1), start.AddDays(1).AddHours(1)), (activity.ScheduledStart, activity.ScheduledEnd));
        }

        [Fact]
        public async Task CustomerBooksAVisitForACall()
        {
            await AppFixture.SignIn("cliente@example.com");
            // Counted before booking, so the check holds whatever the shared database already
            // contains.
            int lines = new Activity(2).CallActivities(null);
            var start = DateTime.Today.AddDays(41).AddHours(10);
            int code = await Book(new ScheduleService { CallID = 2 }, start, 2);

            var activity = new Activity(code);
            Assert.Equal(2, activity.CallID);
            // The visit carries the call, contact 2, status 1 and the two booked hours.
            Assert.Equal(2, activity.CntctCode);
            Assert.Equal(start.AddHours(2), activity.ScheduledEnd);
            Assert.Equal(1, activity.Status);
            Assert.Equal(lines + 1, activity.CallActivities(null));
        }

        [Fact]
        public async Task TechnicianAddsAColleagueToAnActivity()
        {
            await AppFixture.SignIn("tecnico");
            int code = await Book(new ScheduleService { CallID = 1 }, DateTime.Today.AddDays(50).AddHours(9), 2);
            var partner = new AddPartner(code);
            // Employee 1 is not offered while 4 is; once added, 4 is offered no more.
            Assert.DoesNotContain(1, partner.Employees.Select(e => e.ID));
            Assert.Contains(4, partner.Employees.Select(e => e.ID));

            int related = await partner.AddEmployee(4);
            var summary = Assert.Single(partner.RelatedActivities);
            Assert.Equal((related, 4), (summary.ID, summary.AttendEmpl.Value));
            var activity = new Activity(related);
            // The related activity shares the call and start and points back to the booked one
            // through PrevActvty.
            Assert.Equal((1, code, partner.ScheduledStart.Value), (activity.CallID.Value, activity.PrevActvty.Value, activity.ScheduledStart));
            Assert.DoesNotContain(4, partner.Employees.Select(e => e.ID));
        }

        [Fact]
        public async Task CallSupportBooksTheNextFreeHour()
        {
            await AppFixture.SignIn("cliente@example.com");
            // Linked to the call, the visit counts among its open activities, which block closing it.
            int open = new Call(2).CountActivities(true);
            // Schedule needs no proposed slot and returns the new code; the visit starts in the
            // future and lasts an hour.
            int code = new CallSupport(2).Schedule();
            Assert.True(code > 0);
            Assert.Equal(open + 1, new Call(2).CountActivities(true));

            var activity = new Activity(code);
            Assert.Equal(2, activity.CallID);
            Assert.True(activity.ScheduledStart > DateTime.Now);
            Assert.Equal(activity.ScheduledStart.AddHours(1), activity.ScheduledEnd);
        }

        [Fact]
        public async Task ABusyStartIsSearchedForInTheFollowingWeek()
        {
            await AppFixture.SignIn("tecnico");
            var start = DateTime.Today.AddDays(60).AddHours(9);
            // Makes the proposed start busy for both checks below.
            await Book(new ScheduleService { CallID = 1 }, start, 1);
            // Busy at the proposed start, and eight days do not fit in the week searched after it.
            Assert.Same(EventArgs.Empty, await Check(new ScheduleService { CallID = 1 }, start, BoDurations.du_Days, 8));

            // One hour does: the later slot is offered, set on the UI thread that ran the check.
            var schedule = new ScheduleService { CallID = 1 };
            var offered = new TaskCompletionSource<bool>();
            // Resolves when IsConfirmed turns true, with whether the change came on the
            // dispatcher's thread.
            schedule.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ScheduleService.IsConfirmed) && schedule.IsConfirmed) offered.TrySetResult(!Phone.Device.Dispatcher.IsDispatchRequired); };
            // The check runs on the UI thread; the test waits on the property change, not on
            // Check's task.
            Phone.Device.Dispatcher.Run(() => Check(schedule, start, BoDurations.du_Hours, 1));
            Assert.True(await offered.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            // The offered slot starts no earlier than the end of the busy hour.
            Assert.True(schedule.AvailableStartDate + schedule.AvailableStartTime >= start.AddHours(1));
        }
    }
}
